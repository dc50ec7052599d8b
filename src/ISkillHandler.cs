//技能处理接口
public class ISkillHandler
{
    public ISkillHandler()
    { }

    /// <summary>
    /// The body is empty, so calling it changes nothing.
    /// </summary>
    void StartPrefire()
    {
    }

    void OnSkillHit()
    {
    }
}
