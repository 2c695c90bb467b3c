using System;
using System.Collections;
using System.Globalization;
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

// an instruction with one operand read by the subclass's constructor
public abstract class ValueInstruction<T> : OpCodeInstruction {
	private readonly T operand;
	private readonly uint size;

	protected ValueInstruction (OpCode op, T operand, uint size)
	: base (op)
	{
		this.operand = operand;
		this.size = size;
	}

	public T GetValue ()
	{
		return operand;
	}

	protected override uint GetOperandSize ()
	{
		return size;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + Convert.ToString (operand, CultureInfo.InvariantCulture);
	}

	public override bool Equals (object o)
	{
		var other = o as ValueInstruction<T>;
		return base.Equals (o) && other != null && other.GetType () == GetType () && Equals (operand, other.operand);
	}
}

public class ShortIntInstruction : ValueInstruction<sbyte> {
	public ShortIntInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, (sbyte) bytes [OperandStart (op, OperandType.ShortInlineI, bytes, ptr, 1)], 1)
	{
	}
}

public class IntInstruction : ValueInstruction<int> {
	public IntInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, BitConverter.ToInt32 (bytes, OperandStart (op, OperandType.InlineI, bytes, ptr, 4)), 4)
	{
	}
}

public class LongInstruction : ValueInstruction<long> {
	public LongInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, BitConverter.ToInt64 (bytes, OperandStart (op, OperandType.InlineI8, bytes, ptr, 8)), 8)
	{
	}
}

public class ShortFloatInstruction : ValueInstruction<float> {
	public ShortFloatInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, BitConverter.ToSingle (bytes, OperandStart (op, OperandType.ShortInlineR, bytes, ptr, 4)), 4)
	{
	}
}

public class DoubleInstruction : ValueInstruction<double> {
	public DoubleInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, BitConverter.ToDouble (bytes, OperandStart (op, OperandType.InlineR, bytes, ptr, 8)), 8)
	{
	}
}

public class FieldInstruction : ValueInstruction<CodedToken> {
	public FieldInstruction (OpCode op, byte [] bytes, uint ptr)
	: base (op, ReadToken (BitConverter.ToUInt32 (bytes, OperandStart (op, OperandType.InlineField, bytes, ptr, 4))), 4)
	{
	}

	private static CodedToken ReadToken (uint token)
	{
		return new CodedToken ((MetadataConstants.ElementType) (int) (token >> 24), token & 0x00ffffff);
	}

	public CodedToken GetToken ()
	{
		return GetValue ();
	}
}
