namespace Asm6
{
	public class Assembler
	{
		public delegate void icfn(Label id, ref pChar next);

		public struct Op
		{
			public byte code;
			public optypes type;
		}
	}
}
