/*
 * Holds the signed-in player's rating info and stats and fetches fresh copies through
 * GameSparkApiManager. Assigning Info or Stat through their properties fires a static listener, so
 * open screens can redraw. SetUpAfterAuthenticatedSuccess must run first after login, because
 * TriggerUpdate reads Info.playerId. Replies that come back null leave the stored values alone.
 */
using UnityEngine;
using System;

public class MyUserSingleton : Singleton<MyUserSingleton>
{
    private GameSparkPlayerRatingInfo _info;
    private GameSparkPlayerStat _stat;

    public delegate void OnMyUserUpdatedDelegate();
    /// <summary>
    /// Static, so a subscriber stays attached across instances and must remove itself, as
    /// ProfileUIScript does in OnDisable.
    /// </summary>
    public static OnMyUserUpdatedDelegate OnMyUserRatingInfoUpdatedListener;
    public static OnMyUserUpdatedDelegate OnMyUserStatUpdatedListener;

    public GameSparkPlayerRatingInfo Info
    {
        get
        {
            return _info;
        }

        set
        {
            // The listener fires on every assignment, even when the same object is assigned again.
            _info = value;
            if (OnMyUserRatingInfoUpdatedListener != null)
            {
                OnMyUserRatingInfoUpdatedListener();
            }
        }
    }

    public GameSparkPlayerStat Stat
    {
        get
        {
            return _stat;
        }

        set
        {
            _stat = value;
            if (OnMyUserStatUpdatedListener != null)
            {
                OnMyUserStatUpdatedListener();
            }
        }
    }

    public void SetUpAfterAuthenticatedSuccess(GameSparks.Api.Responses.AuthenticationResponse response, Action<string> callback)
    {
        // Writes the backing field directly, so no rating listener fires during login. The
        // callback gets null on success and an error message on failure.
        Singleton<GameSparkApiManager>.Instance.GetPlayerRatingInfo(response.UserId, (info) =>
        {
            _info = info;
            if (_info != null)
            {
                callback(null);
            }
            else
            {
                callback("Error: get my rating failed.");
            }
        });
    }

    public void TriggerUpdate()
    {
        // Needs Info to be non-null, since it reads Info.playerId before the request goes out.
        Singleton<GameSparkApiManager>.Instance.GetPlayerRatingInfo(Info.playerId, (info) =>
        {
            if (info != null)
            {
                Info = info;
            }
        });
    }

    public void TriggerUpdateStat()
    {
        // Without rating info there is no player id, so no stats request is sent.
        if (Info != null)
        {
            Singleton<GameSparkApiManager>.Instance.GetPlayerStat(Info.playerId, (info) =>
            {
                if (info != null)
                {
                    Stat = info;
                }
            });
        }
    }

    public void Logout()
    {
        // Only the rating info is cleared. Stat keeps its last value, and no listener is told.
        _info = null;
    }
}
