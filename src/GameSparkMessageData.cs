/*
 * Holds the type, body and sender id fields that GameSparks messages share.
 */
using GameSparks.RT;
using System;

using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// GameSpark メッセージ共通パラメータ
/// </summary>
[Serializable]
public struct GameSparkMessageData
{
    /// <summary>
    /// Value of type for emoji messages.
    /// </summary>
    public const string MESSAGE_TYPE_EMOJI = "EMOJI";

    public string type;
    public string body;
    public string senderId;

}
