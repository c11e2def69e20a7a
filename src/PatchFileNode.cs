/*
 * Holds one patch file's url, size in bytes, version and md5. The constructor sets them once, and
 * the private setters keep outside code from changing them.
 */
using UnityEngine;

public class PatchFileNode
{

	public PatchFileNode(string u, int s, string v, string m)
	{
		url = u;
		byteSize = s;
		version = v;
		md5 = m;
	}

	public string url { get; private set; }
	public int byteSize{ get; private set; }
	public string version{ get; private set; }
	public string md5{ get; private set; }

}
