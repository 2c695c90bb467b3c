using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

public abstract class OpCodeInstruction {
	private readonly OpCode code;

	protected OpCodeInstruction (OpCode op)
	{
		code = op;
	}

	public OpCode Code {
		get { return code; }
	}

	protected abstract uint GetOperandSize ();

	public abstract string ToText ();

	public uint GetSize ()
	{
		return (uint) code.Size + GetOperandSize ();
	}

	public override bool Equals (object o)
	{
		var other = o as OpCodeInstruction;
		return other != null && other.code == code;
	}

	public override int GetHashCode ()
	{
		return code.GetHashCode ();
	}

	// checks the operand kind and bounds, and returns the position of the operand
	protected static int OperandStart (OpCode op, OperandType kind, byte [] bytes, uint ptr, int size)
	{
		if (op.OperandType != kind || bytes == null)
			throw new ArgumentException ();

		if (ptr + op.Size + size > bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		return (int) ptr + op.Size;
	}

	public static class Lookup {
		private static readonly Hashtable codes = new Hashtable ();

		static Lookup ()
		{
			foreach (FieldInfo field in typeof (OpCodes).GetFields (BindingFlags.Public | BindingFlags.Static)) {
				OpCode op = (OpCode) field.GetValue (null);
				uint value = (ushort) op.Value;
				codes [value >= 0xfe00 ? 0x100 + (value & 0xff) : value] = op;
			}
		}

		// one-byte codes, or 0x100 + the second byte of the 0xfe codes
		public static OpCode GetOpCode (uint code)
		{
			object op = codes [code];
			if (op == null)
				throw new InvalidOperationException (code.ToString ("x"));
			return (OpCode) op;
		}
	}
}

public class NoOperandInstruction : OpCodeInstruction {
	public NoOperandInstruction (OpCode op)
	: base (op)
	{
	}

	protected override uint GetOperandSize ()
	{
		return 0;
	}

	public override string ToText ()
	{
		return Code.ToString ();
	}
}

public class ShortIntInstruction : OpCodeInstruction {
	private readonly sbyte operand;

	public ShortIntInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		operand = (sbyte) bytes [OperandStart (op, OperandType.ShortInlineI, bytes, ptr, 1)];
	}

	public sbyte GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 1;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand;
	}

	public override bool Equals (object o)
	{
		var other = o as ShortIntInstruction;
		return base.Equals (o) && other != null && operand == other.operand;
	}
}

public class IntInstruction : OpCodeInstruction {
	private readonly int operand;

	public IntInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		operand = BitConverter.ToInt32 (bytes, OperandStart (op, OperandType.InlineI, bytes, ptr, 4));
	}

	public int GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 4;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand;
	}

	public override bool Equals (object o)
	{
		var other = o as IntInstruction;
		return base.Equals (o) && other != null && operand == other.operand;
	}
}

public class LongInstruction : OpCodeInstruction {
	private readonly long operand;

	public LongInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		operand = BitConverter.ToInt64 (bytes, OperandStart (op, OperandType.InlineI8, bytes, ptr, 8));
	}

	public long GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 8;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand;
	}

	public override bool Equals (object o)
	{
		var other = o as LongInstruction;
		return base.Equals (o) && other != null && operand == other.operand;
	}
}

public class ShortFloatInstruction : OpCodeInstruction {
	private readonly float operand;

	public ShortFloatInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		operand = BitConverter.ToSingle (bytes, OperandStart (op, OperandType.ShortInlineR, bytes, ptr, 4));
	}

	public float GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 4;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	public override bool Equals (object o)
	{
		var other = o as ShortFloatInstruction;
		return base.Equals (o) && other != null && operand.Equals (other.operand);
	}
}

public class DoubleInstruction : OpCodeInstruction {
	private readonly double operand;

	public DoubleInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		operand = BitConverter.ToDouble (bytes, OperandStart (op, OperandType.InlineR, bytes, ptr, 8));
	}

	public double GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 8;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	public override bool Equals (object o)
	{
		var other = o as DoubleInstruction;
		return base.Equals (o) && other != null && operand.Equals (other.operand);
	}
}

public class FieldInstruction : OpCodeInstruction {
	private readonly CodedToken operand;

	public FieldInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op)
	{
		uint token = BitConverter.ToUInt32 (bytes, OperandStart (op, OperandType.InlineField, bytes, ptr, 4));
		operand = new CodedToken ((MetadataConstants.ElementType) (int) (token >> 24), token & 0x00ffffff);
	}

	public CodedToken GetToken ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return 4;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + operand;
	}

	public override bool Equals (object o)
	{
		var other = o as FieldInstruction;
		return base.Equals (o) && other != null && operand.Equals (other.operand);
	}
}
