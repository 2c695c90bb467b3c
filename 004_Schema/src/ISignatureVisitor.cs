public interface ISignatureVisitor {
    void VisitCallingConvention(FlaggedBlobEntry entry);
    void VisitMethodSignature(MethodSignature signature);
    void VisitFieldSignature(FieldSignature signature);
    void VisitPropertySignature(PropertySignature signature);
    void VisitLocalsSignature(LocalsSignature signature);
    void VisitTypeSpecSignature(TypeSpecSignature signature);
    void VisitTypeListSignature(TypeListSignature signature);
    void VisitPrimitive(PrimitiveSig sig);
    void VisitTypeDefOrRef(TypeDefOrRefSig sig);
    void VisitArray(ArraySig sig);
    void VisitArrayShape(ArraySig.ArrayShape shape);
    void VisitGenericInst(GenericInstSig sig);
    void VisitGenericVar(GenericVarSig sig);
    void VisitPointer(PointerSig sig);
    void VisitFnPtr(FnPtrSig sig);
    void VisitSzArray(SzArraySig sig);
    void VisitByRef(ByRefSig sig);
    void VisitMethodSig(MethodSig sig);
    void VisitPinned(PinnedSignature signature);
    void VisitSentinel(SentinelSignature signature);
    void VisitCustomModifier(CustomModifierSig sig);
    void VisitDeclSecurity(DeclSecurity security);
    void VisitTypeName(MetadataRoot metadata, CodedToken token);
}
