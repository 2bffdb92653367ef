// Stand-in for the sharing plug-in (UM_ShareUtility): a social service, not rebuilt. It prints
// what would be shared; nothing goes over the network.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void TwitterShare(string status, Texture2D texture)
	{
		string photo = texture == null ? "no photo" : "photo " + texture.width + "x" + texture.height;
		Host.Print("share: tweet \"" + status + "\" with " + photo);
	}
}
