/*
 * Holds an apply button's price and ad badges and its label; the Button is looked up on first
 * access and cached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ServiceApplyButton : MonoBehaviour {

    public GUIGroup price;
    public Text text;
    public GUIGroup ad;

    private Button mButton;
    public Button button {
        get {
            if(!mButton) {
                mButton = GetComponent<Button>();
            }
            return mButton;
        }
    }
}
