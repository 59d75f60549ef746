/*
 * Snaps a sprite to the pixel grid only while a camera renders it, then restores the real position
 * afterwards, so other code sees unsnapped values. It does this only when the rendering camera has
 * a PixelPerfectCamera with retroSnap set.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour {
	private Sprite sprite;
	private Vector3 actualPosition;
	private bool shouldRestorePosition;

	void Start() {
		// The sprite is read once, so a later sprite swap is not seen here.
		var spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			sprite = spriteRenderer.sprite;
		} else {
			sprite = null;
		}
	}

	void OnWillRenderObject() {
		var cam = Camera.current;
		if (!cam) {
			return;
		}
		var pc = cam.GetComponent<PixelPerfectCamera>();
		var isRetroSnap = pc == null ? false : pc.retroSnap;
		if (!isRetroSnap) {
			return;
		}
		shouldRestorePosition = true;
		actualPosition = transform.position;
		// Screen pixels per world unit: a 720 pixel high view with orthographic size 3 gives 720 /
		// 6 = 120.
		var pixelsPerUnit = cam.pixelHeight / (2 * cam.orthographicSize);
		var textureUnitSize = 1 / pixelsPerUnit;
		var camPosition = (Vector2) cam.transform.position;
		var position = (Vector2) actualPosition;
		var relativePosition = position - camPosition;
		var offset = new Vector2();
		// With an odd pixel width or height the camera centre falls mid-pixel, so the grid shifts
		// by half a pixel.
		offset.x = (cam.pixelWidth % 2 == 0) ? 0 : 0.5f;
		offset.y = (cam.pixelHeight % 2 == 0) ? 0 : 0.5f;
		var intSpritePivot = new Vector2();
		var fracSpritePivot = new Vector2();
		if (sprite != null) {
			// Only the fractional part of the pivot in pixels is kept: a pivot of (8.5, 4) gives
			// (0.5, 0).
			var spritePivot = sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y));
			if (isRetroSnap) {
				fracSpritePivot = spritePivot;
			} else {
				var ratio = pixelsPerUnit / sprite.pixelsPerUnit;
				spritePivot *= ratio;
				fracSpritePivot = spritePivot - new Vector2(Mathf.Floor(spritePivot.x), Mathf.Floor(spritePivot.y));
				intSpritePivot = spritePivot - fracSpritePivot;
			}
		}
		if (isRetroSnap) {
			var extPpu = pc.assetsPixelsPerUnit;
			var extTextureUnitSize = 1 / extPpu;
			// The offset is in screen pixels, so it is converted to asset pixels. At 120 and 16
			// the ratio is 7.5, so 0.5 becomes about 0.067.
			var pixelSizeRatio = pixelsPerUnit / extPpu;
			offset.x /= pixelSizeRatio;
			offset.y /= pixelSizeRatio;
			// Rounds in asset pixels. With 16 per unit and zero offsets, 0.53 units becomes 8.48
			// pixels, rounds to 8, and returns 0.5 units.
			relativePosition.x = (Mathf.Round(relativePosition.x / extTextureUnitSize - offset.x - fracSpritePivot.x) + offset.x + fracSpritePivot.x) * extTextureUnitSize;
			relativePosition.y = (Mathf.Round(relativePosition.y / extTextureUnitSize - offset.y - fracSpritePivot.y) + offset.y + fracSpritePivot.y) * extTextureUnitSize;
		} else {
			relativePosition.x = (Mathf.Round(relativePosition.x / textureUnitSize - offset.x - fracSpritePivot.x) + offset.x + fracSpritePivot.x + intSpritePivot.x) * textureUnitSize;
			relativePosition.y = (Mathf.Round(relativePosition.y / textureUnitSize - offset.y - fracSpritePivot.y) + offset.y + fracSpritePivot.y + intSpritePivot.y) * textureUnitSize;
		}
		position = relativePosition + camPosition;
		transform.position = new Vector3(position.x, position.y, actualPosition.z);
	}

	void OnRenderObject() {
		if (shouldRestorePosition) {
			shouldRestorePosition = false;
			// Restores the position saved before rendering.
			transform.position = actualPosition;
		}
	}
}
