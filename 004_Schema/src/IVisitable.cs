public interface IVisitable {
    void Accept(ISignatureVisitor visitor);
}
