/*
 * Reports calls in a method body that set ValueMember or DisplayMember on a Windows Forms
 * ListControl. For each call it tries to recover the argument's operand text and a matching
 * DataSource assignment. Initialize resolves the module's four setter references.
 * AnalyzeMethodBody walks the instructions, and CreateBindingFinding traces the stack back to the
 * argument load. FindDataSource then scans forward, then backward, for a DataSource setter call
 * whose argument is loaded by an equal instruction. Every matched call yields exactly one result,
 * a bare owner/member finding whenever tracing fails.
 */
using System.Collections;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

[Guid("B5A41C6E-23B8-43D5-ABC4-F31E42B9309D")]
public class ListControlBindingAnalyzer : Analyzer
{
	readonly AnalysisEngine engine;
	private MemberRef analyzer_ValueMember;
	private MemberRef analyzer_DisplayMember;
	private MemberRef analyzer_DataSource;
	private MemberRef analyzer_ComboBoxDataSource;

	public ListControlBindingAnalyzer(AnalysisEngine engine)
	{
		this.engine = engine;
	}
	
	#region Analyzer Members

	/// <summary>
	/// A setter is kept only when the module references exactly one matching method; otherwise its
	/// field stays null for this module.
	/// </summary>
	public virtual void Initialize(AnalysisContext context)
	{
		analyzer_ValueMember = null;
		MemberRef[] array = context.GetReferencedMethods("System.Windows.Forms", "System.Windows.Forms.ListControl", "set_ValueMember");
		if (array != null && array.Length == 1)
		{
			analyzer_ValueMember = array[0];
		}

		analyzer_DisplayMember = null;
		array = context.GetReferencedMethods("System.Windows.Forms", "System.Windows.Forms.ListControl", "set_DisplayMember");
		if (array != null && array.Length == 1)
		{
			analyzer_DisplayMember = array[0];
		}

		analyzer_DataSource = null;
		array = context.GetReferencedMethods("System.Windows.Forms", "System.Windows.Forms.ListControl", "set_DataSource");
		if (array != null && array.Length == 1)
		{
			analyzer_DataSource = array[0];
		}

		analyzer_ComboBoxDataSource = null;
		array = context.GetReferencedMethods("System.Windows.Forms", "System.Windows.Forms.ComboBox", "set_DataSource");
		if (array != null && array.Length == 1)
		{
			analyzer_ComboBoxDataSource = array[0];
		}
	}

	public virtual AnalysisResult[] GetModuleFindings(AnalysisContext context)
	{
        return AnalysisResult.Empty;
	}

    public virtual AnalysisResult[] AnalyzeMethodBody(AnalysisTarget target)
    {
        // Analysis needs at least one DataSource setter and at least one of the ValueMember or
        // DisplayMember setters.
        if ((analyzer_DataSource == null && analyzer_ComboBoxDataSource == null) || (analyzer_ValueMember == null && analyzer_DisplayMember == null))
        {
            return AnalysisResult.Empty;
        }

        ArrayList list = null;
        target.SeekToStart();

        while (target.GetCurrent() != null)
        {
            OpCode opCode = target.GetCurrent().GetOpCode();
            if (opCode.OperandType == OperandType.InlineMethod && opCode.Value == OpCodes.Callvirt.Value)
            {
                // Call
                InlineMethodInstruction currentCallInstruction = target.GetCurrent() as InlineMethodInstruction;
                if (currentCallInstruction.GetMethod().Equals(analyzer_ValueMember) || currentCallInstruction.GetMethod().Equals(analyzer_DisplayMember))
                {
                    // CreateBindingFinding moves the cursor, so the call's position is saved and
                    // restored before stepping on.
                    int currentOffset = target.GetPosition();
                    AnalysisResult[] results = CreateBindingFinding(
                        target,
                        target.GetContext().GetDeclaringType(currentCallInstruction.GetMethod()),
                        currentCallInstruction.GetMethod());

                    if (list == null)
                    {
                        list = new ArrayList();
                    }
                    list.AddRange(results);

                    target.SeekInstruction(currentOffset);
                    // Resets the step mode before MoveNext continues the walk.
                    target.SetStepMode(AnalysisTarget.StepMode.None);
                }
            }

            target.MoveNext();
        }

        if (list != null)
        {
            return list.ToArray(typeof(AnalysisResult)) as AnalysisResult[];
        }

        return AnalysisResult.Empty;
    }

	public string Description()
	{
		// Used as the analyzer name on every finding this analyzer returns.
		return "ListControlDataBindingAnalyzer.Info";
	}

	#endregion

	/// <summary>
	/// The value argument is the last one pushed, so for a one-parameter setter the search depth is
	/// the stack depth before the call minus zero.
	/// </summary>
	protected AnalysisResult[] CreateBindingFinding(AnalysisTarget target, MemberRef owner, MemberRef member)
	{
		CallSite callSite = target.GetContext().ReadMethodInfo(member);
		int numberOfParameters = callSite.GetParameters().Length;

		int stackDepth = target.Stack.GetDepth(target.GetPosition() - 1);
		int loadIndex = target.FindReadStackForLoad(target.GetPosition() - 1, stackDepth - (numberOfParameters - 1));
		if (loadIndex == -1)
		{
			// Each failed tracing step falls back to a finding with only owner and member, so
			// every call still yields one result.
			return GetDefaultFinding(owner, member);
		}

		target.SeekInstruction(loadIndex);

		string memberName = target.GetCurrentOperandText();
		if (memberName == null)
		{
			return GetDefaultFinding(owner, member);
		}

		if (target.PeekInstruction() == null)
		{
			return GetDefaultFinding(owner, member);
		}

		OpCodeInstruction instruction = target.GetCurrent();
		if (!IsConstantLoad(instruction))
		{
			return GetDefaultFinding(owner, member);
		}

		string dataSource = FindDataSource(target, instruction);
		if (dataSource == null || memberName == null)
		{
			return GetDefaultFinding(owner, member);
		}

		MatchGroup match = PatternMatcher.Match(dataSource, PatternMatcher.MatchOptions.PropertyPath, memberName);
		if (match == null)
		{
			return GetDefaultFinding(owner, member);
		}

		// Marks whether any loaded module defines a type named by the data source text.
		bool typeKnown = engine.ContainsTypeName(dataSource);
		MatchGroup[] matches = new MatchGroup[] { match };
		AnalysisResult[] resultArray = new AnalysisResult[1];
		resultArray[0] = new AnalysisResult(owner, member, matches, typeKnown);
		return resultArray;
	}

	private AnalysisResult[] GetDefaultFinding(MemberRef owner, MemberRef member)
	{
		AnalysisResult[] resultArray = new AnalysisResult[1];
		resultArray[0] = new AnalysisResult(owner, member);
		return resultArray;
	}

	/// <summary>
	/// Accepts a fixed set of opcode values and rejects all others; 0xFE-prefixed values are
	/// two-byte opcodes.
	/// </summary>
	private bool IsConstantLoad(OpCodeInstruction instruction)
	{
		OpCode code = instruction.GetOpCode();
		switch ((ushort)code.Value)
		{
			case 0x0002:
			case 0x0003:
			case 0x0004:
			case 0x0005:
			case 0x0006:
			case 0x0007:
			case 0x0008:
			case 0x0009:
			case 0x000E:
			case 0x000F:
			case 0x0011:
			case 0x0012:
			case 0x7B:
			case 0x7C:
			case 0xD0:
			case 0xFE09:
			case 0xFE0A:
			case 0xFE0C:
			case 0xFE0D:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Forward scan first; if it finds nothing or an empty string, the cursor is restored and the
	/// scan runs backward from the same start.
	/// </summary>
	private string FindDataSource(AnalysisTarget target, OpCodeInstruction instruction)
	{
        int index = target.GetPosition();
        string returnValue = ScanForDataSource(target, instruction, 1);
        if (returnValue != null && returnValue.Length > 0)
        {
            return returnValue;
        }
        target.SeekInstruction(index);
        return ScanForDataSource(target, instruction, -1);
	}

	/// <summary>
	/// Walks one instruction at a time in the given direction until a bound is passed. On each
	/// DataSource setter call it traces the call's argument load and returns that load's operand
	/// text when it equals the given instruction. It returns null when no call matches or a traced
	/// load has no following instruction.
	/// </summary>
	private string ScanForDataSource(AnalysisTarget target, OpCodeInstruction instruction, int direction)
	{
        if (direction != -1 && direction != 1)
        {
            return null;
        }

        while (target.GetCurrent() != null)
        {
            int i = target.GetPosition() + direction;
            if (i < 0 || i >= target.GetCount())
            {
                break;
            }

            // seek to the next IL Opcode.
            target.SeekInstruction(i);

            OpCode opCode = target.GetCurrent().GetOpCode();
            if (opCode.OperandType == OperandType.InlineMethod && opCode.Value == OpCodes.Callvirt.Value)
            {
                // Call
                InlineMethodInstruction currentCallInstruction = target.GetCurrent() as InlineMethodInstruction;
                if (currentCallInstruction.GetMethod().Equals(analyzer_DataSource)
                    || currentCallInstruction.GetMethod().Equals(analyzer_ComboBoxDataSource))
                {
                    int currentOffset = target.GetPosition();

                    int stackEnd = target.Stack.GetDepth(target.GetPosition() - 1);
                    int newLoadIndex = target.FindReadStackForLoad(target.GetPosition() - 1, stackEnd);
                    if (newLoadIndex != -1)
                    {
                        target.SeekInstruction(newLoadIndex);
                        if (target.PeekInstruction() == null)
                        {
                            return null;
                        }
                        OpCodeInstruction current = target.GetCurrent();
                        if (instruction.Equals(current))
                        {
                            target.SeekInstruction(newLoadIndex);
                            return target.GetCurrentOperandText();
                        }
                    }

                    // reseek
                    target.SeekInstruction(currentOffset);
                }
            }
        }

		return null;
	}
}
