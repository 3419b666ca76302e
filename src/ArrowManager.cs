/*
 * Drives a tutorial hint made of a fill image and a text, both eased toward targets that are set
 * through Values and scaled by MaxValues. Update moves both a step closer every frame. Awake and
 * the TutorialHome reset event snap the image to empty and the text to transparent. A toggle swaps
 * the text for a Bengali image and relabels its own first child.
 */
using UnityEngine;
using Manager;
using UnityEngine.UI;

public class ArrowManager : MonoBehaviour {

    public float MaxValues { get; set; }

    private float fillAmount;
    private float LastFillAmt;
    private float textFillColor;
    private float lerpSpeed;
    private float textLerpSpeed;
    public Toggle switchInBengali;
    public Text contentText;

    private bool isLerpDone;

    public Image content;
    public Image bengaliContent;

    private float startAlfa;
    public float Values
    {
        set
        {
           
            // Both targets are 1 - value / MaxValues, since MapValues takes outMax before outMin:
            // the tutorials count CurrentVal down from MaxValues to 0, which fades the hint in.
            // MaxValues of zero divides by zero.
            textFillColor = MapValues(value, 0, MaxValues, 0, 1);
            fillAmount = MapValues(value, 0, MaxValues, 0, 1);
            
        }
    }

    void OnEnable()
    {
        Manager.TutorialHome.OnResetTutorialImg += ResetColor;
    }

    private void OnDisable()
    {
        Manager.TutorialHome.OnResetTutorialImg -= ResetColor;
    }

    private void Awake()
    {
        ResetColor();
    }
    // Use this for initialization
    private void Start()
    {
        lerpSpeed = 10;
        textLerpSpeed = 10;
        bengaliContent.enabled = false;
        // The listener ignores the bool it is given and reads isOn from the toggle itself.
        switchInBengali.onValueChanged.AddListener((bool a) =>
        {
            SwitchToBengali(switchInBengali);
        });
    }

    // Update is called once per frame
    private void Update()
    {
        HandleBar();
    }

    private void HandleBar()
    {
        if (fillAmount != content.fillAmount)
        {
            // With a factor of deltaTime * 10 at 60 fps (about 0.167), each frame closes about a
            // sixth of the remaining gap, so the fill approaches its target and does not jump to
            // it.
            content.fillAmount = Mathf.Lerp(content.fillAmount, fillAmount, Time.deltaTime * lerpSpeed);
        }

        if(textFillColor != contentText.color.a)
        {
            Color c = contentText.color;
            // Eases from the current alpha toward the target, like the bar.
            contentText.color = new Color(c.r,c.g,c.b,Mathf.Lerp(c.a,textFillColor, Time.deltaTime * textLerpSpeed));
        }
    }
    private void SwitchToBengali(Toggle tg)
    {
        if(tg.isOn)
        {
            bengaliContent.enabled = true;
            contentText.enabled = false;
            // Child 0 must carry a Text. The label names the language that the next tap switches
            // to.
            tg.transform.GetChild(0).gameObject.GetComponent<Text>().text = "In English";
        }
        else
        {
            contentText.enabled = true;
            bengaliContent.enabled = false;
            tg.transform.GetChild(0).gameObject.GetComponent<Text>().text = "In Bengali";
        }
    }

    void ResetColor()
    {
        // Only the image is zeroed, not the fillAmount target, so the next HandleBar eases the bar
        // back toward the last target unless Values is set again.
        content.fillAmount = 0;
        Color c = contentText.color;
        c.a = 0;
        contentText.color = c;
    }

    /// <summary>
    /// Example with the call 0, MaxValues 4, 0, 1: a value of 3 gives 3 * (0 - 1) / 4 + 1 = 0.25.
    /// </summary>
    float MapValues(float values, float inMin, float inMax, float outMax, float outMin)
    {
        return (values - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
