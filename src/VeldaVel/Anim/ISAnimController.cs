namespace VeldaVel.Anim
{
    //superanim controller base
    public class ISAnimController
    {
        //construction function
        public ISAnimController()
        {
        }
    }
}
