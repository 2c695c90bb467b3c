using System;
using System.Reflection.Emit;

/// <summary>
/// The method being analysed: its decoded instructions, a position among them, and the depth of the
/// evaluation stack after each instruction.
/// </summary>
public class AnalysisTarget
{
	private readonly AnalysisContext context;
	private readonly MemberRef type;
	private readonly MemberRef member;
	private readonly OpCodeInstruction[] instructions;
	private readonly StackDepths stack;
	private int position;
	private StepMode stepMode;

	public enum StepMode
	{
		None,
	}

	public AnalysisTarget(AnalysisContext context, MemberRef type, MemberRef member, OpCodeInstruction[] instructions)
	{
		this.context = context;
		this.type = type;
		this.member = member;
		this.instructions = instructions;
		this.stack = new StackDepths(context, instructions);
	}

	public AnalysisContext GetContext()
	{
		return context;
	}

	public int GetCount()
	{
		return instructions.Length;
	}

	public StackDepths Stack
	{
		get { return stack; }
	}

	public OpCodeInstruction GetCurrent()
	{
		return position >= 0 && position < instructions.Length ? instructions[position] : null;
	}

	public int GetPosition()
	{
		return position;
	}

	public void SeekToStart()
	{
		position = 0;
	}

	public void SeekInstruction(int index)
	{
		position = index;
	}

	public void MoveNext()
	{
		position++;
	}

	public void SetStepMode(StepMode mode)
	{
		stepMode = mode;
	}

	/// <summary>
	/// Steps back to the instruction that pushed the stack slot beneath the current instruction's value
	/// and returns it; null when there is none.
	/// </summary>
	public OpCodeInstruction PeekInstruction()
	{
		int index = FindReadStackForLoad(position - 1, stack.GetDepth(position) - 1);
		if (index == -1)
		{
			return null;
		}
		position = index;
		return GetCurrent();
	}

	/// <summary>
	/// The text of the current instruction's operand: a string, or the name of the type, field or method's type it names.
	/// </summary>
	public string GetCurrentOperandText()
	{
		return GetCurrent() == null ? null : context.GetOperandText(GetCurrent());
	}

	/// <summary>
	/// The instruction, at or before index, that pushed the stack slot at the given depth.
	/// </summary>
	public int FindReadStackForLoad(int index, int depth)
	{
		for (int i = Math.Min(index, instructions.Length - 1); i >= 0; i--)
		{
			if (stack.GetPoppedDepth(i) < depth)
			{
				return stack.GetDepth(i) >= depth ? i : -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// The first instruction, at or before index, of the expression that left the stack slot at the given depth.
	/// </summary>
	public int FindForwardOpCode(int index, int depth)
	{
		for (int i = Math.Min(index, instructions.Length - 1); i >= 0; i--)
		{
			if (stack.GetDepth(i) >= depth && stack.GetDepth(i - 1) < depth)
			{
				return i;
			}
		}
		return -1;
	}

	public class StackDepths
	{
		private readonly int[] depths;
		private readonly int[] poppedDepths;

		public StackDepths(AnalysisContext context, OpCodeInstruction[] instructions)
		{
			depths = new int[instructions.Length];
			poppedDepths = new int[instructions.Length];
			int depth = 0;
			for (int i = 0; i < instructions.Length; i++)
			{
				OpCode code = instructions[i].Code;
				int pop = code.StackBehaviourPop == StackBehaviour.Pop0 ? 0 : code.StackBehaviourPop.ToString().Split('_').Length;
				int push = code.StackBehaviourPush == StackBehaviour.Push0 ? 0 : code.StackBehaviourPush.ToString().Split('_').Length;
				InlineMethodInstruction call = instructions[i] as InlineMethodInstruction;
				MethodSignature signature = call == null ? null : context.ReadMethodInfo(context.GetCalledMethod(call)).GetSignature();
				if (signature != null)
				{
					bool hasThis = (signature.CallingConvention & MetadataConstants.CallingConventionKind.HasThis) != 0;
					pop = signature.Parameters.Length + (hasThis && code.Value != OpCodes.Newobj.Value ? 1 : 0);
					push = code.Value == OpCodes.Newobj.Value || (byte)signature.ReturnType.GetReturnType().GetElementType() != 1 ? 1 : 0;
				}
				else if (code.StackBehaviourPop == StackBehaviour.Varpop || code.StackBehaviourPush == StackBehaviour.Varpush)
				{
					pop = push = 0;
				}
				poppedDepths[i] = Math.Max(0, depth - pop);
				depth = poppedDepths[i] + push;
				depths[i] = depth;
			}
		}

		/// <summary>
		/// The depth of the stack after the instruction at index (0 before the first).
		/// </summary>
		public int GetDepth(int index)
		{
			return index < 0 || depths.Length == 0 ? 0 : depths[Math.Min(index, depths.Length - 1)];
		}

		/// <summary>
		/// The depth of the stack after the instruction at index has taken its operands, before it pushes.
		/// </summary>
		public int GetPoppedDepth(int index)
		{
			return poppedDepths[index];
		}
	}
}
