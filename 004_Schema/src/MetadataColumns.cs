/// <summary>
/// Column names of the metadata tables, as described in "ECMA-335"
/// </summary>
public sealed class MetadataColumns
{
    /// <summary>
    /// These are const fields, so their string values are compiled into any code that uses them,
    /// and changing one needs that code rebuilt.
    /// </summary>
    public const string IndexColumn = "Index";
    public const string ValueColumn = "Value";

    /// <summary>
    /// The Assembly and AssemblyRef groups use identical strings for the columns they share, for
    /// example both name constants are "Name", so a column string alone does not show which table
    /// it came from. Only AssemblyRef adds HashValue.
    /// </summary>
    public const string AssemblyHashAlgIdColumn = "HashAlgId";
    public const string AssemblyMajorVersionColumn = "MajorVersion";
    public const string AssemblyMinorVersionColumn = "MinorVersion";
    public const string AssemblyBuildNumberColumn = "BuildNumber";
    public const string AssemblyRevisionColumn = "Revision";
    public const string AssemblyFlagsColumn = "Flags";
    public const string AssemblyPublicKeyColumn = "PublicKey";
    public const string AssemblyNameColumn = "Name";
    public const string AssemblyCultureColumn = "Culture";

    public const string AssemblyRefHashAlgIdColumn = "HashAlgId";
    public const string AssemblyRefMajorVersionColumn = "MajorVersion";
    public const string AssemblyRefMinorVersionColumn = "MinorVersion";
    public const string AssemblyRefBuildNumberColumn = "BuildNumber";
    public const string AssemblyRefRevisionColumn = "Revision";
    public const string AssemblyRefFlagsColumn = "Flags";
    public const string AssemblyRefPublicKeyColumn = "PublicKey";
    public const string AssemblyRefNameColumn = "Name";
    public const string AssemblyRefCultureColumn = "Culture";
    public const string AssemblyRefHashValueColumn = "HashValue";

    /// <summary>
    /// "Parent" also appears in the Constant, CustomAttribute, DeclSecurity, EventMap, FieldMarshal
    /// and PropertyMap groups with the same string.
    /// </summary>
    public const string ClassLayoutPackingSizeColumn = "PackingSize";
    public const string ClassLayoutClassSizeColumn = "ClassSize";
    public const string ClassLayoutParentColumn = "Parent";

    /// <summary>
    /// ConstantValueColumn and CustomAttributeValueColumn hold the same "Value" string as
    /// ValueColumn, so they cannot be told apart by value.
    /// </summary>
    public const string ConstantElementTypeColumn = "ElementType";
    public const string ConstantParentColumn = "Parent";
    public const string ConstantValueColumn = "Value";

    public const string CustomAttributeParentColumn = "Parent";
    public const string CustomAttributeTypeColumn = "Type";
    public const string CustomAttributeValueColumn = "Value";

    public const string DeclSecurityActionColumn = "Action";
    public const string DeclSecurityParentColumn = "Parent";
    public const string DeclSecurityPermissionSetColumn = "PermissionSet";

    public const string EventMapParentColumn = "Parent";
    public const string EventMapEventListColumn = "EventList";

    /// <summary>
    /// EventMapEventListColumn above belongs to the EventMap group, while these three name the
    /// Event table's own columns.
    /// </summary>
    public const string EventEventFlagsColumn = "EventFlags";
    public const string EventNameColumn = "Name";
    public const string EventTypeColumn = "EventType";

    public const string ExportedTypeFlagsColumn = "Flags";
    public const string ExportedTypeTypeDefIdColumn = "TypeDefId";
    public const string ExportedTypeTypeNameColumn = "TypeName";
    public const string ExportedTypeTypeNamespaceColumn = "TypeNamespace";
    public const string ExportedTypeImplementationColumn = "Implementation";

    public const string FieldFlagsColumn = "Flags";
    public const string FieldNameColumn = "Name";
    public const string FieldSignatureColumn = "Signature";

    /// <summary>
    /// FieldOffsetColumn belongs to the FieldLayout group despite its prefix. Its partner "Field"
    /// string is shared with FieldRvaFieldColumn.
    /// </summary>
    public const string FieldOffsetColumn = "Offset";
    public const string FieldLayoutFieldColumn = "Field";

    public const string FieldMarshalParentColumn = "Parent";
    public const string FieldMarshalNativeTypeColumn = "NativeType";

    /// <summary>
    /// "RVA" is also the value of MethodRvaColumn.
    /// </summary>
    public const string FieldRvaRvaColumn = "RVA";
    public const string FieldRvaFieldColumn = "Field";

    public const string FileFlagsColumn = "Flags";
    public const string FileNameColumn = "Name";
    public const string FileHashValueColumn = "HashValue";

    /// <summary>
    /// "Owner" is shared with GenericParamConstraintOwnerColumn.
    /// </summary>
    public const string GenericParamNumberColumn = "Number";
    public const string GenericParamFlagsColumn = "Flags";
    public const string GenericParamOwnerColumn = "Owner";
    public const string GenericParamNameColumn = "Name";

    public const string GenericParamConstraintOwnerColumn = "Owner";
    public const string GenericParamConstraintConstraintColumn = "Constraint";

    public const string ImplMapMappingFlagsColumn = "MappingFlags";
    public const string ImplMapMemberForwardedColumn = "MemberForwarded";
    public const string ImplMapImportNameColumn = "ImportName";
    public const string ImplMapImportScopeColumn = "ImportScope";

    /// <summary>
    /// "Class" is shared by the InterfaceImpl, MemberRef and MethodImpl groups.
    /// </summary>
    public const string InterfaceImplClassColumn = "Class";
    public const string InterfaceImplInterfaceColumn = "Interface";

    public const string ManifestResourceOffsetColumn = "Offset";
    public const string ManifestResourceFlagsColumn = "Flags";
    public const string ManifestResourceNameColumn = "Name";
    public const string ManifestResourceImplementationColumn = "Implementation";

    public const string MemberRefClassColumn = "Class";
    public const string MemberRefNameColumn = "Name";
    public const string MemberRefSignatureColumn = "Signature";

    /// <summary>
    /// MethodImplFlagsColumn ("ImplFlags") sits in the Method group. The MethodImpl group's columns
    /// start at MethodImplClassColumn below.
    /// </summary>
    public const string MethodRvaColumn = "RVA";
    public const string MethodImplFlagsColumn = "ImplFlags";
    public const string MethodFlagsColumn = "Flags";
    public const string MethodNameColumn = "Name";
    public const string MethodSignatureColumn = "Signature";
    public const string MethodParamListColumn = "ParamList";

    public const string MethodImplClassColumn = "Class";
    public const string MethodImplMethodBodyColumn = "MethodBody";
    public const string MethodImplMethodDeclarationColumn = "MethodDeclaration";

    public const string MethodSemanticsSemanticsColumn = "Semantics";
    public const string MethodSemanticsMethodColumn = "Method";
    public const string MethodSemanticsAssociationColumn = "Association";

    /// <summary>
    /// "Method" is also the value of MethodSemanticsMethodColumn.
    /// </summary>
    public const string MethodSpecMethodColumn = "Method";
    public const string MethodSpecInstantiationColumn = "Instantiation";

    public const string ModuleGenerationColumn = "Generation";
    public const string ModuleNameColumn = "Name";
    public const string ModuleMvidColumn = "Mvid";
    public const string ModuleEncIdColumn = "EncId";
    public const string ModuleEncBaseIdColumn = "EncBaseId";

    public const string ModuleRefNameColumn = "Name";

    /// <summary>
    /// Both strings here differ from every other constant, so they identify this group on their
    /// own.
    /// </summary>
    public const string NestedClassNestedClassColumn = "NestedClass";
    public const string NestedClassEnclosingClassColumn = "EnclosingClass";

    public const string ParamFlagsColumn = "Flags";
    public const string ParamSequenceColumn = "Sequence";
    public const string ParamNameColumn = "Name";

    public const string PropertyFlagsColumn = "Flags";
    public const string PropertyNameColumn = "Name";
    public const string PropertyTypeColumn = "Type";

    public const string PropertyMapParentColumn = "Parent";
    public const string PropertyMapPropertyListColumn = "PropertyList";

    /// <summary>
    /// PropertySignatureColumn is declared after the PropertyMap group but carries the Property
    /// prefix.
    /// </summary>
    public const string PropertySignatureColumn = "Signature";

    /// <summary>
    /// TypeDef and TypeRef constants are interleaved. The TypeRef ones are TypeName, TypeNamespace
    /// and ResolutionScope. The TypeDef ones are Flags, Extends, FieldList and MethodList.
    /// </summary>
    public const string TypeDefFlagsColumn = "Flags";
    public const string TypeRefTypeNameColumn = "TypeName";
    public const string TypeRefTypeNamespaceColumn = "TypeNamespace";
    public const string TypeDefExtendsColumn = "Extends";
    public const string TypeDefFieldListColumn = "FieldList";
    public const string TypeDefMethodListColumn = "MethodList";
    public const string TypeRefResolutionScopeColumn = "ResolutionScope";

    /// <summary>
    /// The TypeName and TypeNamespace values here match the TypeRef constants exactly.
    /// </summary>
    public const string TypeSpecTypeNameColumn = "TypeName";
    public const string TypeSpecTypeNamespaceColumn = "TypeNamespace";
    public const string TypeSpecSignatureColumn = "Signature";
}
