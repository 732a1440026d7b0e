/*
 * Emoji menu whose five buttons each build an emoji-type GameSparkMessageData with their own icon
 * name as body and pass it to the static Listener. Because Listener is static, every instance
 * shares one subscriber, and with no subscriber a tap does nothing.
 */
using UnityEngine;

public class DropLeftMenuScript : MonoBehaviour {

	public delegate void DropLeftMenuScriptListener(GameSparkMessageData data);
	public static DropLeftMenuScriptListener Listener;

	public void OnEmojiFingerThumb() {
		GameSparkMessageData msg = new GameSparkMessageData ();
		// The body carries only the icon name; the receiver turns it into an image.
		msg.body = "icon_good";
		msg.type = GameSparkMessageData.MESSAGE_TYPE_EMOJI;

		if (Listener != null)
			Listener (msg);
	}

	public void OnEmojiConfuse() {
		GameSparkMessageData msg = new GameSparkMessageData ();
		msg.body = "icon_confuse";
		msg.type = GameSparkMessageData.MESSAGE_TYPE_EMOJI;


		if (Listener != null)
			Listener (msg);
	}

	public void OnEmojiLOL() {
		GameSparkMessageData msg = new GameSparkMessageData ();
		msg.body = "icon_lol";
		msg.type = GameSparkMessageData.MESSAGE_TYPE_EMOJI;


		if (Listener != null)
			Listener (msg);
	}

	public void OnEmojiSmile() {
		GameSparkMessageData msg = new GameSparkMessageData ();
		msg.body = "icon_smile";
		msg.type = GameSparkMessageData.MESSAGE_TYPE_EMOJI;


		if (Listener != null)
			Listener (msg);
	}

	public void OnEmojiCry() {
		GameSparkMessageData msg = new GameSparkMessageData ();
		msg.body = "icon_cry";
		msg.type = GameSparkMessageData.MESSAGE_TYPE_EMOJI;


		if (Listener != null)
			Listener (msg);
	}
}
