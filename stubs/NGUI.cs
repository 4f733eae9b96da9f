// Stand-in for NGUI, the UI plug-in: the widgets that the game's scripts use, holding their state
// only. A plain stand-in: nothing is drawn or animated.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text;
}

/// <summary>The scale is set at once: from when reset, to when played forward.</summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from, to, value;

    public void ResetToBeginning()
    {
        value = from;
    }

    public void PlayForward()
    {
        value = to;
    }
}
