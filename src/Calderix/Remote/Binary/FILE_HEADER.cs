/*
 * Wraps a 16-byte file header whose first four bytes hold a start address and a length, each
 * stored low byte first through FF_WORD; the remaining twelve bytes have no property.
 */
namespace Calderix.Remote.Binary
{
	public sealed class FILE_HEADER
	{
		private byte[] byteArray;

		public ushort FILE_START_ADDR
		{
			get
			{
	            Binary.FF_WORD word;

	            word = new Binary.FF_WORD();

	            word.L = byteArray[0];
	            word.H = byteArray[1];

	            return word.Word;
			}
			set
			{
	            Binary.FF_WORD word;

	            word = new Binary.FF_WORD();
	            word.Word = value;
	            byteArray[0] = word.L;
	            byteArray[1] = word.H;
	        }
		}

		public ushort FILE_LENGTH
		{
			get
			{
	            Binary.FF_WORD word;

	            word = new Binary.FF_WORD();

	            word.L = byteArray[2];
	            word.H = byteArray[3];

	            return word.Word;
			}
			set
			{
	            Binary.FF_WORD word;

	            word = new Binary.FF_WORD();

	            word.Word = value;

	            byteArray[2] = word.L;
	            byteArray[3] = word.H;
	        }
		}

	    /// <summary>
	    /// Returns the live array, so writes through the properties show in it at once, and writes
	    /// into it show in the properties.
	    /// </summary>
	    public byte[] Buffer { get { return byteArray; } }

	    public FILE_HEADER()
		{
			byteArray = new byte[16];
		}
	}
}
