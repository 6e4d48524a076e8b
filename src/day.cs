using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.UI;

public class day : MenuPanel
{
	public GameObject adplane;
	private Texture2D texture;
	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		// LoadImage resizes the texture to the image's own size. The file is read synchronously
		// from the first stored location. The previous opening's texture is released first.
		if (texture != null)
		{
			Destroy(texture);
		}
		texture = new Texture2D(1920, 1080);
		texture.LoadImage(File.ReadAllBytes(Server_Miririo.AdLocation[0].ToString()));
		adplane.renderer.material.mainTexture = texture;
	} 
}
