public class NGUIDefine
{
    /// NGUI的layer
    public const int NGUI_Layer = 8;
    /// NGUI Particle的layer
    public const int NGUI_Particle_Layer = 9;
}
