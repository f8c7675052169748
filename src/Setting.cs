/*
 * Keeps an integer clamped between minValue and maxValue and shows it in a Text; plus and minus
 * step it by one through the setter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Setting : MonoBehaviour
{    
    [SerializeField] private int minValue;
    [SerializeField] private int maxValue;
    [SerializeField] private Text value;

    private int currentValue;

    public int Value
    {
        get { return this.currentValue; }
        set
        {
            // A step past a bound is clamped back, but the text still refreshes.
            this.currentValue = Mathf.Clamp(value, minValue, maxValue);
            this.UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        value.text = currentValue.ToString();
    }

    public void OnPlusClicked()
    {
        this.Value++;
    }

    public void OnMinusClicked()
    {
        this.Value--;
    }
}
