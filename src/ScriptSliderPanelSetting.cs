using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class ScriptSliderPanelSetting : MonoBehaviour
{
    public UnityEvent<float> OnValueChanged = new UnityEvent<float>();

    

    public Slider slider;
    public InputField inputField;

    public float valueSaved;
    public float valueDirty;

    // Start is called before the first frame update
    void Start()
    {
        slider.onValueChanged.AddListener(ifValueInInputSliderChanged_);
        inputField.onEndEdit.AddListener(ifValueInInputFieldChanged_);

        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ChangeValueWithoutNotification(float value)
    {
        valueDirty = value;
        inputField.SetTextWithoutNotify(value.ToString());
        slider.SetValueWithoutNotify(value);
    }
    void ifValueInInputFieldChanged_(string value)
    {
        
        if (float.TryParse(value, out float f))
        {
            makeEvent(Mathf.Clamp(f, slider.minValue, slider.maxValue));
            // Assigning through the property fires the slider listener only on a change, so the
            // text is rewritten with the accepted value here too.
            slider.value = valueDirty;
            inputField.text = valueDirty.ToString();
            
        }
        else {
            
            // Unparsable text is replaced with the last accepted value.
            inputField.text = valueDirty.ToString();
        }
    }
    void ifValueInInputSliderChanged_(float value)
    {
        
        makeEvent(value);
        inputField.text = valueDirty.ToString();
    }
    void makeEvent(float value)
    {
        
        // Equal values are dropped, so the slider and input echoes never raise the event twice.
        if (value != valueDirty)
        {
            OnValueChanged.Invoke(value);
            valueDirty = value;
            
        }
        
        
    }
}
