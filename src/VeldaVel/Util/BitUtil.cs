/*
 * Static bit-flag helpers for int masks; the SET and CLR forms also write the result back through
 * ref.
 */
namespace VeldaVel.Util
{
	public class BitUtil
	{
		public BitUtil ()
		{
		}
		#region Static Member Functions
	
		static public int SET_BITS(ref int value, int bits)
		{
		return value = value | bits;
		}
	    
		static public int CLR_BITS(ref int value, int bits)
		{
		return value = value & ~bits;
		}
	    
		static public bool BIT_ENABLED(int value, int bit)
		{
		  return !((value & bit) == 0 );
		}
	    
		static public bool BIT_DISABLED(int value, int bit)
		{
		  return (value & bit) == 0;
		}
	    
		static public bool BIT_CMP_MASK(int value, int bit, int mask)
		{
		  // Compares the masked bits with an expected pattern: value 6, bit 3 and mask 2 give 6 &
		  // 3 = 2, so the result is true.
		  return (value & bit) == mask;
		}
	    
	    	
		#endregion
	}

}
