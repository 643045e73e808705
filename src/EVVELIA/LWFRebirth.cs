/*
 * Wraps an LWF animation. Initialize installs loaders that read LWF data and textures through the
 * download manager, hooks the root movie's postload event and starts loading. Once loaded,
 * onPostload finds the "screen_mc" movie and reports "FINISH" to the listener. Play and Stop drive
 * that movie by frame label, so they depend on that report having happened.
 */
using System;
using LWF;
using UnityEngine;

namespace EVVELIA
{
    public class LWFRebirth : LWFObject
    {
        private LWF.Movie _rebirthmc = null;
        private Action<string> _listener;

        public void Initialize(string lwflabel, Action<string> listener)
        {
            Debug.Log("LWFRebirth.Initialize");
            // The listener and the loaders are set before Load, so the postload handler and asset
            // loading can use them.
            _listener = listener;
            SetEventLoader();
            SetMovieEventHandler("_root", null, onPostload, null);
            Load(lwflabel);
        }
        
        public void onPostload(LWF.Movie movie)
        {
            Debug.Log("LWFRebirth.OnPostload");
            // If the movie is missing, the listener is never called and _rebirthmc stays null.
            _rebirthmc = lwf.rootMovie.SearchMovieInstance("screen_mc", true);
            if (_rebirthmc == null)
            {
                Debug.Log("OnPostload null");
                return;
            }
            _listener("FINISH");
        }
        
        public void Play(string label)
        {
            // A "stop" event raised from the animation halts the movie, ending playback of the
            // label.
            lwf.SetEventHandler("stop", (emovie, ebutton) =>
            {
                _rebirthmc.Stop();
                return;
            });
            _rebirthmc.GotoAndPlay(label);
        }
        
        public void Stop()
        {
            // Jumps to the "_stop" frame label and halts there.
            _rebirthmc.GotoAndStop("_stop");
        }

        public void SetEventLoader()
        {
            SetLoader(
                name=>
                    {
                        Debug.Log("lwfDataLoader  " + name);
                        // Both loaders ask the download manager using the "LWF" category and
                        // return null when it has nothing; the unloader frees textures through
                        // Resources.UnloadAsset.
                        byte[] data = VGDownloader.DownloadManager.GetLWFLoader()(name, "LWF");
                        if (data != null)
                        {
                            return data;
                        }
                        Debug.Log("lwfDataLoader  " + name + ": null");
                        return null;
                    },
                name =>
                    {
                        Debug.Log("textureLoader  " + name);
                        Texture2D texture = VGDownloader.DownloadManager.GetTextureLoader()(name, "LWF");
                        if (texture != null)
                        {
                            return texture;
                        }
                        Debug.Log("textureLoader  " + name + ": null");
                        return null;
                    },
                texture =>
                    {
                        Resources.UnloadAsset(texture);
                    }
                        );
        }

        public void SetScale(float scalex, float scaley)
        {
            ScaleTo(scalex, scaley);
        }
    }
}
