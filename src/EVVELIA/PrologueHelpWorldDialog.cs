/*
 * Plays the help-world intro dialog as a step machine driven by Update: wait 1s, typewrite a
 * message chosen by the help-world number, wait 1s, then show the Yes and No buttons. isEffect
 * stops Update from starting another step until the wait or typewriter callback clears it and
 * advances effectStep. Either button stores its name as the result and releases the dialog, and
 * closing fades a mask to opaque before the base close runs.
 */
using UnityEngine;
using DD;
using staticdata;

namespace EVVELIA
{
	public class PrologueHelpWorldDialog : DialogBase {

		const int _EFFECT_STEP_NONE = 0;
		const int _EFFECT_STEP_START_WAIT = 1;
		const int _EFFECT_STEP_TYPEWRITER = 2;
		const int _EFFECT_STEP_END_WAIT = 3;
		const int _EFFECT_STEP_BUTTON_ACTIVE = 4;
		const int _EFFECT_STEP_COMPLETED = 5;
		private dd_TypewriterEffect typewriter;
		/// <summary>
		/// Holds one of the step constants; callbacks advance it with ++, so the constants' order
		/// is the playback order.
		/// </summary>
		private int effectStep;
		private bool isEffect;

		public GameObject buttonYes;
		public GameObject buttonNo;
		public GameObject labelMessage;
		public GameObject screenMask;

		private string _HELP_WORLD_MESSAGE = "お願い…\n誰か、この世界を助けて…";

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
			// The buttons stay hidden until the button-active step.
			buttonYes.SetActive(false);
			buttonNo.SetActive(false);
			screenMask.SetActive(false);
			RootController.root.networkController.SetNetworkMask(false);

			base.CreateScreen (id, listener, option);
		}

		#region Screen Handling

		protected override void OnOpenScreen ()
		{
			isEffect = false;
			effectStep = _EFFECT_STEP_START_WAIT;
			base.OnOpenScreen ();
		}

		public override void CloseScreen()
		{
			screenMask.SetActive(true);
			// Begin fades from the mask's current alpha, and setting to afterwards makes it fade
			// to fully opaque over 1s.
			TweenAlpha ta = TweenAlpha.Begin(screenMask, 1.0f, 0.0f);
			ta.to = 1.0f;
			// The base close runs only when the fade finishes.
			EventDelegate.Set (ta.onFinished, OnTweenStartEnd);
		}

		private void OnTweenStartEnd(){
			base.CloseScreen();
		}

		#endregion

		protected override void ButtonClicked(string buttonname)
		{
			switch (buttonname)
			{
				case "Button_Yes":
				case "Button_No":
					
					_listenerResultMessage = buttonname;
					RootController.root.dialogController.ReleaseDialog(this.gameObject);
				break;
			}
		}

		private void OnFinishMessage(string result)
		{
			effectStep++;
			isEffect = false;
		}

		private void Update()
		{
			// Update starts at most one step, then waits until a callback resets isEffect.
			if (isEffect == true) return;

			isEffect = true;
			switch (effectStep)
			{
			case _EFFECT_STEP_START_WAIT:
				dd_Wait wait = base.gameObject.AddComponent<dd_Wait>();
				wait.SetWait(1.0f, OnWaitFinish);
				break;
			case _EFFECT_STEP_TYPEWRITER:
				// The message is picked by indexing the message table with the help-world number.
				string message = TextDataTopScreen._HELP_WORLD_MESSAGES[DD.DataTop.root.GetHelpWorldNumber()];
				typewriter = labelMessage.AddComponent<dd_TypewriterEffect>();
				typewriter.SetMessage(message);
				typewriter.SetListener(OnFinishMessage);
				break;
			case _EFFECT_STEP_END_WAIT:
				wait = base.gameObject.AddComponent<dd_Wait>();
				wait.SetWait(1.0f, OnWaitFinish);
				break;
			// Shows both buttons and moves to the completed step while isEffect stays true, so
			// Update does nothing further.
			case _EFFECT_STEP_BUTTON_ACTIVE:
				buttonNo.SetActive(true);
				buttonYes.SetActive(true);
				effectStep++;
				break;
			}
		}

		public virtual void OnWaitFinish(string result)
		{
			isEffect = false;
			effectStep++;
		}
	}
}
