/*
 * Tries out JSON writing, reflection, enumerators and delegates. Start writes a jsonT as JSON and
 * keeps an enumerator that MoveNext steps by hand while also starting a fresh coroutine run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ReflectionTest : MonoBehaviour
{
    IEnumerator _enumerator;

	// Use this for initialization
	void Start () {
	    jsonT js = new jsonT();
        js.stringDict.Add("key","value");
        // JsonUtility skips Dictionary fields, so only name is written.
        FileUtil.Write(JsonUtility.ToJson(js), "jsonTest2.txt");
        _enumerator = testEnumerator();
    }
    /// <summary>
    /// Looks the type up by the name "ObstacleData" and logs each public instance field of obj read
    /// as an int.
    /// </summary>
    public  void ReflectionOutput(object obj)
    {
        System.Type type = System.Type.GetType("ObstacleData");
        Debug.Log(type.Name);
        foreach (FieldInfo item in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
        var s = (int)item.GetValue(obj);
            Debug.Log(s);
        }
    }

    /// <summary>
    /// Each call advances the stored enumerator one step and logs the type of the yielded value;
    /// the first step yields an Action&lt;int&gt;. It also starts a new, separate run of the same
    /// sequence.
    /// </summary>
    public void MoveNext()
    {
        _enumerator.MoveNext();
        Debug.Log(_enumerator.Current.GetType());
        StartCoroutine(testEnumerator());
    }

    IEnumerator testEnumerator()
    {
        Debug.Log("1");
        yield return action(5);
        Debug.Log("2");
        yield return "IEnumerator2";
        Debug.Log("3");
        yield return "IEnumerator3";
        Debug.Log("4");
        yield return "IEnumerator4";
        Debug.Log("5");
    }

    /// <summary>
    /// Returns a closure over index2; action(5) called with 3 logs 8.
    /// </summary>
    static System.Action<int> action(int index2)
    {
        return (index) =>
        {
            Debug.Log(index + index2);
        };
    }

    // Update is called once per frame
    public void Update()
    {
    }

    /// <summary>
    /// Returns a delegate bound to callback's Invoke, so calling the delegate runs callback.
    /// </summary>
    public System.Action ac(System.Action callback)
    {
        return callback.Invoke;
    }
}

[System.Serializable]
public class jsonT
{
    public string name = "1";
    public Dictionary<string,string> stringDict=new Dictionary<string, string>();
}

[System.Serializable]
public class jsonTestBase
{
    public string name = "jsonTestBase";


}
