/*
 * Two serializable jsonTestBase subclasses, each adding one string field with a default.
 */
using System;
using UnityEngine;



[System.Serializable]
public class jsonTest1:jsonTestBase
{
   public string lastName = "jsonTest1";
}

[System.Serializable]
public class jsonTest2:jsonTestBase
{
   public string forName = "jsonTest2";
}
