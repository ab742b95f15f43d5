// Stand-in for the NGUI interface kit: only the members the scripts use. Widgets keep a colour
// whose alpha the scripts fade; nothing is drawn. NGUI's event camera (OnPress, OnClick) is played
// by the player.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UIPanel : MonoBehaviour
{
}

public class UIScrollBar : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
    public UIScrollBar verticalScrollBar;
}

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

public class UIImageButton : MonoBehaviour
{
    public UIWidget target;
}
