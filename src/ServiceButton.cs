/*
 * Groups the parts of one option button: its Button, icon, disabled IAP button and a badge panel
 * per price kind.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ServiceButton : MonoBehaviour {

    public IAPButton iapButton;
    public Button button;
    public Image image;

    [Space]
    public PriceConfig money;

    public PriceConfig donate;
    public PriceConfig free;
    public PriceConfig ad;

    [System.Serializable]
    public class PriceConfig {
        public RectTransform ui;
        public Text text;
    }
}
