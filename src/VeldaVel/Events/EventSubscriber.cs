namespace VeldaVel.Events
{
    /// <summary>
    /// 事件委托
    /// </summary>
    public delegate void EventDelegate(params object[] args);
}
