/*
 * Marker enums for usage and assertion hints. Default in ImplicitUseKindFlags and WithMembers in
 * ImplicitUseTargetFlags are built by OR-ing other members, so each compares as a bit set.
 */
using System;

// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming

namespace BusinessSystemExternalControlsLibrary.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines bits 1, 2 and 4, so Default equals 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        /*// Members of entity marked with attribute are considered used.*/
        Members = 2,
        WithMembers = Itself | Members
    }

    public enum AssertionConditionType
    {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Equals 6, so it also carries the ModifyExistingContent bit.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
