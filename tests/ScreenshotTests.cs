/*
 * Takes a menu screenshot in level 102 and checks the delayed result window, the PNG file it
 * writes, and the captured sprite. It then checks that a second shot keeps a single UIShot and
 * that Close hides it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenshotTests
{
    [Fact]
    public void MenuShotShowsTheCaptureAndWritesAPng()
    {
        MainGameTests.Play("102");
        World.Run("tap FuncBtn", "tap ShotBtn");
        var shot = World.Find("UIShot(Clone)");
        Assert.False(shot.activeSelf);
        World.Run("wait 0.2");
        Assert.True(shot.activeSelf);
        var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Screenshot.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
        // Bytes 16 to 23 hold the width and height as big-endian 32-bit integers, here 1920 by
        // 1080.
        Assert.Equal(1920, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(1080, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        var sprite = World.Find("BGImage").GetComponent<Image>().sprite;
        Assert.Equal(1920, sprite.texture.width);

        World.Run("tap ShotBtn", "wait 0.3");
        Assert.Single(World.Find("Canvas").GetComponentsInChildren<UIShot>());
        World.Run("tap Close");
        Assert.False(shot.activeSelf);
    }
}
