/*
 * Holds three public double values named spl, x and y, with no behaviour of its own.
 */
namespace Calderix.Graph
{
	public class Pspl
		{
		public double spl;
		public double x;
		public double y;
		public Pspl()
			{
			}

		}
	}
