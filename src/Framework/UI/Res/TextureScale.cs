/*
 * Resizes a texture in place: each new pixel maps back onto the old grid and blends its four
 * nearest old pixels, weighted by the fractional distance.
 */
using UnityEngine;

/// <summary>Resizes a texture in place, sampling the old pixels bilinearly.</summary>
public class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight) {
		Color[] src = tex.GetPixels();
		int w = tex.width, h = tex.height;
		var dst = new Color[newWidth * newHeight];
		// The first and last columns map onto each other: width 4 scaled to 7 gives ratio 0.5, so
		// new x 3 samples old x 1.5.
		float ratioX = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0f;
		float ratioY = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0f;
		for (int y = 0; y < newHeight; y++) {
			float fy = y * ratioY;
			int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++) {
				float fx = x * ratioX;
				int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
				float tx = fx - x0;
				Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
				Color bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
				dst[y * newWidth + x] = Color.Lerp(bottom, top, ty);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
