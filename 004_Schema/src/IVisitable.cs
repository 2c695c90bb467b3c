public interface IVisitable {
    void Accept(IInstructionVisitor visitor);
}
