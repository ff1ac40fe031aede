/*
 * Dialog box for a TalkableObject. Show fills the caption and text from its Name and Message,
 * remembers it, and shows the window. OK() triggers the remembered object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIDialogWindow : MonoBehaviour, IUpdatable
{
    [SerializeField]
    private Text caption;

    [SerializeField]
    private Text data;

    [SerializeField]
    private Button ok;

    private ITrigger info;

    private IUpdatable parent;

    public string Caption
    {
        get
        {
            return caption.text;
        }

        set
        {
            caption.text = value;
        }
    }

    public string Data
    {
        get
        {
            return data.text;
        }

        set
        {
            data.text = value;
        }
    }

    public void Show(bool OK, TalkableObject info)
    {
        Caption = info.Name;
        Data = info.Message;
        this.info = info;
        // The OK button appears only when the caller allows it and the object's actions include
        // the OK flag; either one alone hides it.
        ok.gameObject.SetActive((info.actions & TalkActions.OK) == TalkActions.OK && OK);
        gameObject.SetActive(true);
    }

    public IUpdatable Parent
    {
        get
        {
            return parent;
        }

        set
        {
            parent = value;
        }
    }

    /// <summary>
    /// info is set only in Show, so Show must come first.
    /// </summary>
    public void OK()
    {
        info.Trigger();
    }

    public void UpdateState()
    {

    }
}
