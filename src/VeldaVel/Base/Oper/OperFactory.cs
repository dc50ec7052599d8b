/*
 * Maps a command kind to a new command for a character. Only move-to produces one, so any other
 * kind yields null.
 */
namespace VeldaVel.Base.Oper
{
    public class OperFactory
    {
        public OperFactory()
        {
        }

        public static BaseOper CreateOper(enumOperType t, GameChar c)
        {
            switch (t)
            {
                case enumOperType.oper_moveto:
                    return new OperMoveTo(c);
                case enumOperType.oper_attacktarget:
                    return null;
            }

            return null;
        }
    }
 
}
