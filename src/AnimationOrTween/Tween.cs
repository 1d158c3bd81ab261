namespace AnimationOrTween
{
    /// <summary>
    /// Direction that the tween should play in.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Values share their signs with DisableCondition: -1 reverse, 1 forward.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum DisableCondition
    {
        /// <summary>
        /// Numbered to line up with Direction, so -1 is after reverse and 1 is after forward.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// An easier listing of the more common triggers, and renamed "On Mouse Over" to "On Hover".
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// Unity stores these as integers, so new triggers belong at the end to keep saved choices.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
