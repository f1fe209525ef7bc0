/*
 * Stand-in for the 2D Toolkit plug-in (tk2d): sprites, text meshes and UI controls as plain state
 * that the host reads and sets. Nothing is drawn. The toggle group tells its target object, by
 * message, when the user's choice changes, as the plug-in does.
 */
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite
{
    public int SortingOrder;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;

    public void Commit() { }
}

public class tk2dUIToggleButton : MonoBehaviour { }

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    public tk2dUIToggleButton[] ToggleBtns;
    public GameObject sendMessageTarget;
    public string SendMessageOnChangeMethodName;
    private int selectedIndex;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            if (selectedIndex == value) return;
            selectedIndex = value;
            if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnChangeMethodName))
                sendMessageTarget.SendMessage(SendMessageOnChangeMethodName, this);
        }
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public float Value;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
}
