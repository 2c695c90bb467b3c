using System;
using System.Collections;
using System.Reflection.Emit;
using System.Text;

public class InlineMethodInstruction : OpCodeInstruction {
	private readonly CodedToken operand;

	public InlineMethodInstruction(OpCode op, byte[] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineMethod)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		uint token = BitConverter.ToUInt32 (op_bytes, (int) ptr);
		MetadataConstants.ElementType table = (MetadataConstants.ElementType) (int) ((token & 0xff000000) >> 24);
		uint rid = (token & 0x00ffffff);

		this.operand = new CodedToken (table, rid);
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
		if (!base.Equals (o))
			return false;

		var other = o as InlineMethodInstruction;

		if (other == null)
			return false;

		return operand.Equals (other.operand);
	}
}

public class InlineTypeInstruction : OpCodeInstruction {
	private readonly CodedToken operand;

	public InlineTypeInstruction(OpCode op, byte[] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineType)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		uint token = BitConverter.ToUInt32 (op_bytes, (int) ptr);
		MetadataConstants.ElementType table = (MetadataConstants.ElementType) (int) ((token & 0xff000000) >> 24);
		uint rid = (token & 0x00ffffff);

		this.operand = new CodedToken (table, rid);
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
		if (!base.Equals (o))
			return false;

		var other = o as InlineTypeInstruction;

		if (other == null)
			return false;

		return operand.Equals (other.operand);
	}
}

public class InlineTokInstruction : OpCodeInstruction {
	private readonly CodedToken operand;

	public InlineTokInstruction(OpCode op, byte[] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineTok)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		uint token = BitConverter.ToUInt32 (op_bytes, (int) ptr);
		MetadataConstants.ElementType table = (MetadataConstants.ElementType) (int) ((token & 0xff000000) >> 24);
		uint rid = (token & 0x00ffffff);

		this.operand = new CodedToken (table, rid);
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
		if (!base.Equals (o))
			return false;

		var other = o as InlineTokInstruction;

		if (other == null)
			return false;

		return operand.Equals (other.operand);
	}
}

public class InlineSigInstruction : OpCodeInstruction {
	private readonly CodedToken operand;

	public InlineSigInstruction(OpCode op, byte[] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineSig)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		uint token = BitConverter.ToUInt32 (op_bytes, (int) ptr);
		MetadataConstants.ElementType table = (MetadataConstants.ElementType) (int) ((token & 0xff000000) >> 24);
		uint rid = (token & 0x00ffffff);

		this.operand = new CodedToken (table, rid);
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
		if (!base.Equals (o))
			return false;

		var other = o as InlineSigInstruction;

		if (other == null)
			return false;

		return operand.Equals (other.operand);
	}
}

public class InlineStringInstruction : OpCodeInstruction {
	private readonly uint stringIndex;

	public InlineStringInstruction(OpCode op, byte[] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineString)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		uint @string = BitConverter.ToUInt32 (op_bytes, (int) ptr);

		this.stringIndex = (@string & 0x00ffffff);
	}

  public uint GetStringIndex ()
  {
     return stringIndex;
  }

	protected override uint GetOperandSize ()
	{
		return 4;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + stringIndex;
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as InlineStringInstruction;

		if (other == null)
			return false;

		return stringIndex == other.stringIndex;
	}
}

public class ShortInlineVarInstruction : OpCodeInstruction {
	private readonly byte variableIndex;

	public ShortInlineVarInstruction(OpCode op, byte [] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.ShortInlineVar)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		variableIndex = op_bytes [ptr];
	}

	public byte GetVariableIndex ()
	{
		return variableIndex;
	}

	protected override uint GetOperandSize ()
	{
		return 1;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + variableIndex;
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as ShortInlineVarInstruction;

		if (other == null)
			return false;

		return variableIndex == other.variableIndex;
	}
}

public class InlineVarInstruction : OpCodeInstruction {
	private readonly ushort variableIndex;

	public InlineVarInstruction(OpCode op, byte [] op_bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineVar)
			throw new ArgumentException ();

		if (op_bytes == null)
			throw new ArgumentException ();

		if (ptr >= op_bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		variableIndex = BitConverter.ToUInt16 (op_bytes, (int) ptr);
	}

	public ushort GetVariableIndex ()
	{
		return variableIndex;
	}

	protected override uint GetOperandSize ()
	{
		return 2;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + variableIndex;
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as InlineVarInstruction;

		if (other == null)
			return false;

		return variableIndex == other.variableIndex;
	}
}

public class ShortInlineBrTargetInstruction : OpCodeInstruction {
	private readonly sbyte offset;

	public ShortInlineBrTargetInstruction(OpCode op, byte[] bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.ShortInlineBrTarget)
			throw new ArgumentException ();

		if (bytes == null)
			throw new ArgumentException ();

		if (ptr >= bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		offset =(sbyte) bytes[ptr];
	}

	public sbyte GetOffset ()
	{
		return offset;
	}

	protected override uint GetOperandSize ()
	{
		return 1;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + offset;
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as ShortInlineBrTargetInstruction;

		if (other == null)
			return false;

		return offset == other.offset;
	}
}

public class InlineBrTargetInstruction : OpCodeInstruction {
	private readonly int target;

	public InlineBrTargetInstruction(OpCode op, byte[] bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineBrTarget)
			throw new ArgumentException ();

		if (bytes == null)
			throw new ArgumentException ();

		if (ptr >= bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		target = BitConverter.ToInt32 (bytes, (int) ptr);
	}

	public int GetTarget ()
	{
		return target;
	}

	protected override uint GetOperandSize ()
	{
		return 4;
	}

	public override string ToText ()
	{
		return Code.ToString () + " " + target;
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as InlineBrTargetInstruction;

		if (other == null)
			return false;

		return target == other.target;
	}
}

public class InlineSwitchInstruction : OpCodeInstruction {
	private readonly int [] targets;

	public InlineSwitchInstruction(OpCode op, byte[]  bytes, uint ptr)
	: base (op)
	{
		if (op.OperandType != OperandType.InlineSwitch)
			throw new ArgumentException ();

		if (bytes == null)
			throw new ArgumentException ();

		if (ptr >= bytes.Length)
			throw new IndexOutOfRangeException (ptr.ToString ());

		ptr += (uint) op.Size;
		int n =  BitConverter.ToInt32 (bytes, (int) ptr);
		ptr += 4;

		if (n < 0 || (long) n * 4 > (long) bytes.Length - ptr)
			throw new IndexOutOfRangeException (n.ToString ());

		targets = new int [n];
		for (int i = 0; i < n; ++i) {
			targets [i] = BitConverter.ToInt32 (bytes, (int) ptr);
			ptr += 4;
		}
	}

	protected override uint GetOperandSize ()
	{
		return (uint) (4 + (targets.Length * 4));
	}

	public override string ToText ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append (Code.ToString ());
		for (int i = 0; i < targets.Length; ++i) {
			sb.Append (" ");
			sb.Append (targets [i]);
		}
		return sb.ToString ();
	}

	public override bool Equals (object o)
	{
		if (!base.Equals (o))
			return false;

		var other = o as InlineSwitchInstruction;

		if (other == null)
			return false;

		if (targets == null && other.targets == null)
			return true;

		if (targets != null && other.targets != null) {
			if (targets.Length != other.targets.Length)
				return false;

			for (int i = 0; i < targets.Length; ++i) {
				if (targets [i] != other.targets [i]) {
					return false;
				}
			}
			return true;
		}

		return false;
	}
}

public class InstructionDecoder {
	public InstructionDecoder ()
	{
	}

	public OpCodeInstruction [] Decode (byte [] il_stream)
	{
		ArrayList instructions = new ArrayList ();

		uint ptr = 0;

		while (ptr < il_stream.Length) {
			OpCode op = OpCodes.Nop;
			byte op_byte = il_stream [ptr];

			uint code = op_byte == 0xfe ? ((uint) 0x100 + il_stream [ptr + 1]) : op_byte;
			op = OpCodeInstruction.Lookup.GetOpCode (code);

			OpCodeInstruction ci = null;
			switch (op.OperandType) {
			case OperandType.InlineNone:
				ci = new NoOperandInstruction (op);
				break;
			case OperandType.ShortInlineI:
				ci = new ShortIntInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineI:
				ci = new IntInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineI8:
				ci = new LongInstruction (op, il_stream, ptr);
				break;
			case OperandType.ShortInlineR:
				ci = new ShortFloatInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineR:
				ci = new DoubleInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineField:
				ci = new FieldInstruction (op, il_stream, ptr);
				break;
  		case OperandType.InlineMethod:
	ci = new InlineMethodInstruction (op, il_stream, ptr);
				break;
  		case OperandType.InlineType:
	ci = new InlineTypeInstruction (op, il_stream, ptr);
				break;
  		case OperandType.InlineTok:
	ci = new InlineTokInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineSig:
				ci = new InlineSigInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineString:
				ci = new InlineStringInstruction (op, il_stream, ptr);
				break;
			case OperandType.ShortInlineVar:
				ci = new ShortInlineVarInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineVar:
				ci = new InlineVarInstruction (op, il_stream, ptr);
				break;
			case OperandType.ShortInlineBrTarget:
				ci = new ShortInlineBrTargetInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineBrTarget:
				ci = new InlineBrTargetInstruction (op, il_stream, ptr);
				break;
			case OperandType.InlineSwitch:
				ci = new InlineSwitchInstruction (op, il_stream, ptr);
				break;
			default:
				throw new InvalidOperationException (op.OperandType.ToString ());
			}
			ptr += ci.GetSize ();
			instructions.Add (ci);
		}

		return (OpCodeInstruction[]) instructions.ToArray (typeof (OpCodeInstruction));
	}
}
