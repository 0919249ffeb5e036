// Stand-in for the NGUI UI kit: widgets keep the values that the scripts set; UIEventListener holds the
// click handler that the player's `click` command calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get => color.a; set => color.a = value; }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget { }

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 1920;
    /// <summary>The height that the UI is laid out for: the screen's, pixel for pixel.</summary>
    public int activeHeight => Screen.height;
}

public class UIButton : MonoBehaviour { }

public class TweenPosition : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}
