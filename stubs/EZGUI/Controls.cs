// Stand-in for the EZGUI UI controls the scripts use: text sprites, state toggles, radio buttons
// and a scroll list. They keep their state and call their value-changed delegate as a tap would;
// they draw nothing.
using System;
using System.Linq;
using UnityEngine;

public interface IUIObject { }

public delegate void EZValueChangedDelegate(IUIObject obj);

public class SpriteText : MonoBehaviour
{
    public string text = "";
    public string Text { get => text; set => text = value; }
}

public class UIButton : MonoBehaviour
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
}

public class UIStateToggleBtn : MonoBehaviour, IUIObject
{
    /// <summary>The names of the states, in the order a tap steps through them; set by the scene.</summary>
    public string[] states = new string[0];
    public string text = "";
    int stateNum;
    EZValueChangedDelegate changeDelegate;

    public string Text { get => text; set => text = value; }
    public int StateNum => stateNum;
    public string StateName => states.Length > 0 ? states[stateNum] : "";
    public void SetToggleState(int state) { if (state >= 0 && state < states.Length) stateNum = state; }
    public void SetToggleState(string stateName) => SetToggleState(Array.IndexOf(states, stateName));
    public void SetValueChangedDelegate(EZValueChangedDelegate del) => changeDelegate = del;

    /// <summary>What a tap does: the next state, then the delegate.</summary>
    public void ToggleState()
    {
        if (states.Length > 0) stateNum = (stateNum + 1) % states.Length;
        changeDelegate?.Invoke(this);
    }
}

public class UIRadioBtn : MonoBehaviour, IUIObject
{
    public object data;
    bool value;
    EZValueChangedDelegate changeDelegate;

    /// <summary>Setting it true clears the other radio buttons under the same parent.</summary>
    public bool Value
    {
        get => value;
        set
        {
            if (value && transform.parent != null)
                foreach (var other in transform.parent.children.Select(c => c.GetComponent<UIRadioBtn>()).Where(r => r != null && r != this))
                    other.value = false;
            bool changed = this.value != value;
            this.value = value;
            if (changed) changeDelegate?.Invoke(this);
        }
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del) => changeDelegate = del;
}

public class UIListItem : MonoBehaviour, IUIObject
{
    public object data;
    public UIButton.CONTROL_STATE controlState;
    public object Data { get => data; set => data = value; }
    public void SetControlState(UIButton.CONTROL_STATE state) => controlState = state;
}

public class UIScrollList : MonoBehaviour
{
    public GameObject[] sceneItems = new GameObject[0];
    int selected = -1;
    public void SetSelectedItem(int index) => selected = index;
    public UIListItem SelectedItem => selected >= 0 && selected < sceneItems.Length ? sceneItems[selected].GetComponent<UIListItem>() : null;
}
