/*
 * Debug dialog that moves a battle camera one step at a time along its local z and y axes and
 * changes its pitch, showing the current values on three labels. The camera is found by its
 * absolute scene path when the dialog opens, and each later button press reads and writes that
 * cached object. After every click, including Close and Back, the labels are refreshed from the
 * camera's transform and the static angle.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
    public class DebugDungeonSettingDialog : DialogBase
    {
        /// <summary>
        /// This is static, so the stored pitch is kept when the dialog is reopened. It is written
        /// to the camera only when an angle button is pressed, so a new dialog shows the stored
        /// number until then.
        /// </summary>
        public static int _viewAngle = 0;
        public UILabel _labelFrontBehind;
        public UILabel _labelUpDown;
        public UILabel _labelAngleOfView;

        private GameObject _goCharaCamera;

        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            // The battle screen instance must be in the scene when the dialog opens. Otherwise
            // Find returns null, and UpdateLabel's camera access throws right away.
            _goCharaCamera = GameObject.Find("/screen_quest_battle(Clone)/ThirdParsonViewCamera/3DMapViewCamera");
            UpdateLabel();
            base.CreateScreen(id, listener, option);
        }

        protected override void OnCloseScreen()
        {
            RootController.root.dialogController.OnCloseScreen(gameObject);
        }

        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("buttonname = " + buttonname);
            // The position is read once, and each case builds a new vector that changes only one
            // axis by the base class's FRAME_CLOSE step.
            Vector3 vec = _goCharaCamera.transform.localPosition;
            switch (buttonname)
            {
                case "Button_UpFrontBehind":
                    float value = vec.z + FRAME_CLOSE;
                    _goCharaCamera.transform.localPosition = new Vector3(vec.x, vec.y, value);
                    break;
                case "Button_DownFrontBehind":
                    float value2 = vec.z - FRAME_CLOSE;
                    _goCharaCamera.transform.localPosition = new Vector3(vec.x, vec.y, value2);
                    break;
                case "Button_UpUpDown":
                    float value3 = vec.y + FRAME_CLOSE;
                    _goCharaCamera.transform.localPosition = new Vector3(vec.x, value3, vec.z);
                    break;
                case "Button_DownUpDown":
                    float value4 = vec.y - FRAME_CLOSE;
                    _goCharaCamera.transform.localPosition = new Vector3(vec.x, value4, vec.z);
                    break;
                case "Button_UpAngleOfView":
                    // The angle has no clamp, so repeated presses can carry it past 90 or below
                    // -90 degrees.
                    _viewAngle = _viewAngle + 1;
                    UpdateAngle();
                    break;
                case "Button_DownAngleOfView":
                    _viewAngle = _viewAngle - 1;
                    UpdateAngle();
                    break;
                case "Button_Close":
                case "Button_Back":
                    RootController.root.dialogController.ReleaseDialog(gameObject);
                    break;
            }
            UpdateLabel();
        }

        private void UpdateAngle()
        {
            // This replaces the whole local rotation. Yaw and roll reset to 0, so a value of 5
            // gives a pure 5-degree pitch about the local x axis.
            _goCharaCamera.transform.localRotation = Quaternion.Euler(_viewAngle, 0, 0);
        }

        private void UpdateLabel()
        {_labelFrontBehind.text = _goCharaCamera.transform.localPosition.z.ToString();
            _labelUpDown.text = _goCharaCamera.transform.localPosition.y.ToString();
            _labelAngleOfView.text = _viewAngle.ToString();
        }
    }
}
