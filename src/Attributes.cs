using System;

namespace Cyribex
{
	/// <summary>
	/// Specifies assertion type. If the assertion method argument satisfies the condition, 
	/// then the execution continues. Otherwise, execution is assumed to be halted
	/// </summary>
	public enum AssertionConditionType
	{
		/// <summary>Indicates that the marked parameter should be evaluated to true</summary>
		IS_TRUE,
		/// <summary>Indicates that the marked parameter should be evaluated to false</summary>
		IS_FALSE,
		/// <summary>Indicates that the marked parameter should be evaluated to null value</summary>
		IS_NULL,
		/// <summary>Indicates that the marked parameter should be evaluated to not null value</summary>
		IS_NOT_NULL,
	}

	/// <summary>
	/// Specifies how a member accesses the contents of a collection
	/// </summary>
	[Flags]
	public enum CollectionAccessType
	{
		/// <summary>
		/// None is 0, so testing for it with HasFlag is always true. Compare with == instead.
		/// </summary>
		None = 0,
		Read = 1,
		ModifyExistingContent = 2,
		/// <summary>
		/// UpdatedContent is 2 | 4 = 6, so it always includes ModifyExistingContent.
		/// </summary>
		UpdatedContent = ModifyExistingContent | 4
	}

	/// <summary>
	/// Specify what is considered to be used implicitly
	/// </summary>
	[Flags]
	public enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default is 1 | 2 | 4 = 7. The forward reference to members below is legal for enum
		/// constants.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		/// <summary>Only entity marked with attribute considered used</summary>
		Access = 1,
		/// <summary>Indicates implicit assignment to a member</summary>
		Assign = 2,
		/// <summary>
		/// Indicates implicit instantiation of a type with fixed constructor signature.
		/// The presence of this attribute means that a call to type's constructor exists somewhere in the code.
		/// Code analysis won't show probable 'access to disposed closure' warning and will suppress compiler warnings
		/// about unused lambda argument in use sites.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>
		/// Indicates implicit instantiation of a type without a fixed constructor signature.
		/// </summary>
		InstantiatedNoFixedConstructorSignature = 8,
	}

	/// <summary>
	/// Specify what exactly is marked
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default equals Itself (1). WithMembers is 1 | 2 = 3.
		/// </summary>
		Default = Itself,
		Itself = 1,
		/// <summary>Members of the type marked with the attribute are considered used</summary>
		Members = 2,
		WithMembers = Itself | Members
	}
}
