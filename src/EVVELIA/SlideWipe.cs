/*
 * Slides one UI screen out and another in: each outgoing screen tweens to x = -640 while the
 * incoming screen jumps to x = 640 and tweens to the origin, both over WIPE_TIME. SetElderScreen
 * and SetNewScreen must run before FadeIn. SetNewScreen snapshots the clip regions of the incoming
 * screen's clipping panels, blanks its camera and creates the anchor cache that DelayWake fills.
 * During the slide, Update keeps writing the snapshots back. NewScreenFaded then re-enables the
 * cached anchors and sets inFaded, which stops that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
  public class SlideWipe : WipeBase
  {
    /// <summary>
    /// Duration in seconds of every slide tween; over 640 units this gives a linear speed of 1280
    /// units per second.
    /// </summary>
    public const float WIPE_TIME = 0.5f;

    /// <summary>
    /// Culling mask of the incoming screen's camera, saved by SetNewScreen and restored in
    /// DelayWake after the screen has been moved to x = 640.
    /// </summary>
    private int camCulling;

    /// <summary>
    /// Only anchors that DelayWake itself switched off, so NewScreenFaded re-enables exactly these
    /// and leaves anchors that were already disabled off.
    /// </summary>
    protected List<UIAnchor> disabledAnchorCache;

    public override void SetElderScreen(ScreenBase elder)
    {
      base.SetElderScreen(elder);
      outDestroy = false;
      // A null elder means nothing slides out; outDestroy stays true, so NewScreenFaded reports
      // the fade-in to the screen controller itself.
      if (elder == null)
      {
        outDestroy = true;
        return;
      }
      WipeBase.SnapToNextLayer(_elder);
    }
    public override void SetElderScreen(List<ScreenBase> elders)
    {
      base.SetElderScreen(elders);
      // The list form always clears outDestroy, so NewScreenFaded skips OnFadeIn on this path.
      outDestroy = false;
      WipeBase.SnapToNextLayer(elders);
    }

    public override void SetNewScreen(ScreenBase newSb)
    {
      base.SetNewScreen(newSb);

      // Recreated for each transition, so panels of an earlier screen are no longer restored.
      newClippingUIPanels = new Dictionary<UIPanel, REGIONS>();

      WipeBase.TraverseInChildlen(newSb.transform, x =>
      {
        UIPanel panel = x.GetComponent<UIPanel>();
        if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
          newClippingUIPanels[panel] = new REGIONS(panel);
          panel.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        }
      });

      inFaded = false;
      disabledAnchorCache = new List<UIAnchor>();

      // 遷移先スクリーンのカメラ描画を一時的に止める
      Camera camera = _new.GetComponentInChildren<Camera>();
      // The new screen must hold a Camera in its hierarchy; a mask of 0 draws nothing until
      // DelayWake restores the saved mask.
      camCulling = camera.cullingMask;
      camera.cullingMask = 0;
    }

    public override void FadeOut()
    {
      RootController.root.screenController.OnFadeOut();
    }

    public override void FadeIn()
    {
      // Without a new screen both completion callbacks run at once.
      if (_new != null)
        StartCoroutine("DelayWake");
      else
      {
        ElderScreenFaded();
        NewScreenFaded();
      }
    }

    IEnumerator DelayWake()
    {
      yield return null;

      if (_elder != null)
      {
        // Only the first elder's tween calls ElderScreenFaded, so it fires once even when several
        // elders slide out together.
        bool first = true;
        foreach (var elder in _elder)
        {
          WipeBase.TraverseInChildlen(elder.transform, x =>
          {
            UIAnchor anchor = x.GetComponent<UIAnchor>();
            if (anchor != null)
            {
              // These elder anchors are not recorded, so NewScreenFaded does not turn them back
              // on.
              anchor.enabled = false;
            }
          });

          var go = elder.contentsRoot.gameObject;
          var tp = TweenPosition.Begin(go.gameObject, WIPE_TIME, new Vector3(-640, 0, 0));
          tp.method = UITweener.Method.Linear;
          tp.ignoreTimeScale = false;
          if (first)
          {
            VGEventDelegate.Set(tp.onFinished, () => { ElderScreenFaded(); }, true);
            first = false;
          }
        }
      }
      else
      {
        ElderScreenFaded();
      }


      {
        // new screenに使用されているアンカーを一時的に無効にしてからポジション変更。
        // アンカーを無効にせず画面外にもっていってからビューポートを戻すとアンカーが動いた際におかしくなる。
        var go = _new.contentsRoot.gameObject;
        WipeBase.TraverseInChildlen(_new.transform, x =>
        {
          UIAnchor anchor = x.GetComponent<UIAnchor>();
          if (anchor != null && anchor.enabled)
          {
            disabledAnchorCache.Add(anchor);
            anchor.enabled = false;
          }
        });

        TweenPosition.Begin(go.gameObject, 0, new Vector3(640, 0, 0)); //一瞬で＊
      }

      {
        Camera camera = _new.GetComponentInChildren<Camera>();
        // The mask is restored only after the jump to x = 640, so the new screen is not drawn at
        // its resting position first.
        camera.cullingMask = camCulling;
      }

      {
        var go = _new.contentsRoot.gameObject;
        Vector3 screenPosition = Vector3.zero;
        var tp = TweenPosition.Begin(go.gameObject, WIPE_TIME, screenPosition);
        tp.method = UITweener.Method.Linear;
        tp.ignoreTimeScale = false;
        // NewScreenFaded runs when the 640-to-0 tween finishes.
        VGEventDelegate.Set(tp.onFinished, () => { NewScreenFaded(); }, true);
      }
    }

		/// <summary>
		/// Copy of a panel's clip region, offset and softness, taken when SetNewScreen runs.
		/// </summary>
		public class REGIONS
		{
			public Vector4 baseClipRegion;
			public Vector2 clipOffset;
			public Vector2 clipSoftness;

			public REGIONS(UIPanel p)
			{
				this.baseClipRegion = p.baseClipRegion;
				this.clipOffset = p.clipOffset;
				this.clipSoftness = p.clipSoftness;
			}
		}
		/// <summary>
		/// Empty until SetNewScreen fills it, so Update changes nothing before a transition starts.
		/// </summary>
		protected Dictionary<UIPanel, REGIONS> newClippingUIPanels = new Dictionary<UIPanel, REGIONS>();
    private void UpdateClipRanges()
    {
      foreach (var p in newClippingUIPanels)
      {
        p.Key.baseClipRegion = p.Value.baseClipRegion;
        p.Key.clipOffset = p.Value.clipOffset;
        p.Key.clipSoftness = p.Value.clipSoftness;
      }
    }
    private void Update()
    {
      // AnchorUpdateによって、遷移先スクリーンの初回 LayoutUpdate でクリッピング領域が縮小されているのを修正。
      // 遷移先スクリーンの移動中は、パネルのクリッピング領域を元の値に戻し続ける。
      if (inFaded == false)
      {
        UpdateClipRanges();
      }
    }
    private void NewScreenFaded()
    {
      // In this class outDestroy becomes true only when SetElderScreen received a null screen.
      if (outDestroy)
      {
        RootController.root.screenController.OnFadeIn();
      }

      if (disabledAnchorCache != null)
      {
        foreach (var anchor in disabledAnchorCache)
          anchor.enabled = true;
      }
      disabledAnchorCache = null;
      // Once this is true, Update stops restoring clip regions.
      inFaded = true;

      // 一応最後にもう一回クリッピングサイズを元に戻す
      UpdateClipRanges();
  }
  }
}
