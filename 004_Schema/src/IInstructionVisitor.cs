public interface IInstructionVisitor {
    void VisitItem01(FlaggedBlobEntry entry);
    void VisitItem02(MethodSignature signature);
    void VisitItem03(FieldSignature signature);
    void VisitItem04(PropertySignature signature);
    void VisitItem05(LocalsSignature signature);
    void VisitItem06(TypeSpecSignature signature);
    void VisitItem07(TypeListSignature signature);
    void VisitItem08(PrimitiveSig sig);
    void VisitItem09(TypeDefOrRefSig sig);
    void VisitItem10(ArraySig sig);
    void VisitItem11(ArraySig.ArrayShape shape);
    void VisitItem12(GenericInstSig sig);
    void VisitItem13(GenericVarSig sig);
    void VisitItem14(PointerSig sig);
    void VisitItem15(FnPtrSig sig);
    void VisitItem16(SzArraySig sig);
    void VisitItem17(ByRefSig sig);
    void VisitItem18(MethodSig sig);
    void VisitItem19(PinnedSignature signature);
    void VisitItem20(SentinelSignature signature);
    void VisitItem21(CustomModifierSig sig);
    void VisitItem22(DeclSecurity security);
    void VisitItem23(CustomAttribute attribute, CodedToken token);
}
