/*
 * At startup, punches a transparent hole in the RawImage's texture. Within the 512x512 block at
 * (10,10), each pixel whose holeTex counterpart is exactly white gets alpha 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoleInImage : MonoBehaviour {
	public RawImage image;
	public Texture2D holeTex;

	void Start ()
	{
		Texture2D tex = image.texture as Texture2D;

		Color[] pixels = tex.GetPixels(10, 10, 512, 512);

		Color[] holePixels = holeTex.GetPixels();
		//Iterate through every pixel
		for (int i = 0; i < 512 * 512; i++) {
			if (holePixels [i] == Color.white) {
				pixels[i]  = new Color(pixels[i].r, pixels[i].g, pixels[i].b, 0.0f);
			}
		}

		tex.SetPixels(10, 10, 512, 512, pixels);
		tex.Apply(false);
	}

}
