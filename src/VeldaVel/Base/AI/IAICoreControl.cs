namespace VeldaVel.Base.AI
{
    /// <summary>
    /// Base for AI cores; ChangeState does nothing here and takes effect only in an override.
    /// </summary>
    public class IAICoreControl : CoreControl
    {
        public IAICoreControl()
        {
        }

        public virtual void ChangeState(AIState.enumAIState aiIn)
        {
        }
    }
}
