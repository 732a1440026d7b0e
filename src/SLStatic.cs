/*
 * Static helpers for UI images, JSON and a glass-burst effect. Image loading runs as a coroutine
 * on the caller's MonoBehaviour and falls back to a resource sprite when the URL is empty or the
 * download fails. The array helpers wrap a top-level JSON array in an object with an 'array' field
 * so that an object deserialiser can read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;


public class SLStatic
{
    static IEnumerator LoadImageWithUrl(string imgUrl, Image imgView, string defaultSpritePath = null)
    {
        // The image is made transparent during the download and turned white once a sprite is set.
        imgView.color = Color.clear;
        WWW www = new WWW(imgUrl);
        yield return www;
        if (www.error == null)
        {
            var tex = www.texture;
            var newSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            imgView.sprite = newSprite;
            imgView.color = Color.white;
        }
        else
        {
            Debug.Log("LoadImageWithUrl error:" + www.error);
            Sprite sprite = null;
            // On failure, the URL is first tried as a Resources path, then the default sprite
            // path.
            if (imgUrl != null)
            {
                sprite = Resources.Load<Sprite>(imgUrl);
                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>(defaultSpritePath);
                }
            }
            else
            {
                sprite = Resources.Load<Sprite>(defaultSpritePath);
            }

            imgView.sprite = sprite;
            imgView.color = Color.white;
        }
        imgView.preserveAspect = true;
        www.Dispose();
    }

    public static void LoadImageWithUrl(MonoBehaviour target, string imgUrl, Image imgView, string defaultSpritePath = null)
    {
        // StartCoroutine cannot run on an inactive object, so inactive targets are skipped and the
        // image is left unchanged.
        if (!target.isActiveAndEnabled)
        {
            return;
        }

        // Empty or null URLs skip the download and use the default sprite directly.
        if (System.String.Empty.Equals(imgUrl) || imgUrl == null)
        {
            imgView.sprite = Resources.Load<Sprite>(defaultSpritePath);
            imgView.color = Color.white;
            imgView.preserveAspect = true;
            return;
        }
        
		target.StartCoroutine(LoadImageWithUrl(imgUrl, imgView, defaultSpritePath));
    }

	public static void LoadImageWithUrl(MonoBehaviour target, string imgUrl, Image imgView, string cacheId, string defaultSpritePath = null)
	{
        if (!target.isActiveAndEnabled)
        {
            return;
        }

		if (System.String.Empty.Equals(imgUrl) || imgUrl == null)
		{
			imgView.sprite = Resources.Load<Sprite>(defaultSpritePath);
			imgView.color = Color.white;
			imgView.preserveAspect = true;
			return;
		}

		target.StartCoroutine(LoadImageWithUrl(imgUrl, imgView, defaultSpritePath));
	}

    public static Sprite CreateSpriteFromBase64String(string base64String) {
        var dataString = System.Convert.FromBase64String(base64String);
        return SLStatic.CreateSpriteFromData(dataString);
    }

    public static Sprite CreateSpriteFromData(byte[] data)
    {
        // LoadImage resizes the 1x1 texture to the decoded image; the sprite pivot is bottom-left.
        var tex = new Texture2D(1, 1);
        tex.LoadImage(data);
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }

    public static T[] getJsonArray<T>(string json)
	{
		// For example, '[1,2]' becomes '{ "array": [1,2]}', which JsonUtility can read even though
		// it cannot parse a bare array.
		string newJson = "{ \"array\": " + json + "}";
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
		return wrapper.array;
	}

	[Serializable]
	private class Wrapper<T>
	{
		public T[] array;
	}

	public static T JSONWrapping<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json);
	}


	public static T[] JSONArrayWrapping<T>(string json)
	{
		// Same wrapping as getJsonArray, but parsed with Newtonsoft.
		string newJson = "{ \"array\": " + json + "}";
		Wrapper<T> wrapper = JSONWrapping<Wrapper<T>>(newJson);
		return wrapper.array;
	}

    public static void PSGlassExplodeFromUI(GameObject referenceObject, UnityEngine.UI.CanvasScaler cs) {
        var vRef = cs.referenceResolution;
        var pos = referenceObject.transform.position;
        // The position is divided by the canvas reference resolution; for example, x 540 with a
        // reference width of 1080 becomes 0.5.
        pos.x = pos.x / vRef.x;
        pos.y = pos.y / vRef.y;

        GameObject explodePS = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GlassExplodePS"));
        ParticleSystem particles = explodePS.GetComponent<ParticleSystem>();
        explodePS.transform.position = pos;

        particles.Play();
    }
}
