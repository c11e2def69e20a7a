/*
 * Starts the tutorial that matches a loaded level id and keeps at most one running, exiting the
 * previous one first.
 */
using UnityEngine;

public class TutorialMgr : MonoSingleton<TutorialMgr>
{
    QUALERIO.TutorialBase _curTutorial;
    
    public TutorialMgr()
    {
    }

    public  bool NeedPlayTutorial(string id)
    {
        // Returns true for every id, so each listed level starts its tutorial on every load.
        return true;
    }

    public void OnLoadLevel(string id)
    {
        if (NeedPlayTutorial(id) == false) return;
        // Ids outside the five cases do nothing. The new tutorial is constructed, which sets up
        // its UI, before the previous one exits.
        switch (id)
        {
            case "101": StartTutorial(new QUALERIO.Tutorial0101()); break;
            case "202": StartTutorial(new QUALERIO.Tutorial0202()); break;
            case "301": StartTutorial(new QUALERIO.Tutorial0301()); break;
            case "401": StartTutorial(new QUALERIO.Tutorial0401()); break;
            case "501": StartTutorial(new QUALERIO.Tutorial0501()); break;
        }
    }

    void StartTutorial(QUALERIO.TutorialBase tutorial)
    {
        //触发教学则停止上一个教学
        if (_curTutorial != null)
        {
            _curTutorial.Exit();
        }
        _curTutorial = tutorial;
        _curTutorial.Start();
    }
}
