/*
 * Exposes each conversion setting as a static property that reads and writes a named entry in the
 * Options store, through Options.GetBool and SetBool or GetString and SetString. Each property is
 * paired with a private string constant that is the stored key, and it is that key, not the
 * property name, that identifies the entry. Changing a key string makes the property read a
 * different entry from the one saved earlier. The second argument of each getter is the default
 * passed to the store, and it differs from setting to setting. The class holds no state, so every
 * get and set goes to the store.
 */
using System;
using System.Text;

namespace Options
{
    public static class ConversionOptions
    {
        public static bool UseCShaprUnsignedShift
        {
            get
            {
                // Passes false as the default. The property name is spelled differently from its
                // key constant.
                return Options.GetBool(_useCSharpUnsignedShift, false);
            }
            set
            {
                Options.SetBool(_useCSharpUnsignedShift, value);
            }
        }

        /// <summary>
        /// Saved values live under this key; the property name does not affect storage.
        /// </summary>
        private const String _useCSharpUnsignedShift = "use_csharp_unsigned_shift";

        public static bool ApplyNamingConventionsToExternalMethods
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_applyNamingConventionsToExternalMethods, false);
            }
            set
            {
                Options.SetBool(_applyNamingConventionsToExternalMethods, value);
            }
        }

        private const String _applyNamingConventionsToExternalMethods = "apply_naming_conventions_to_external_methods";

        public static bool PlaceExistingUsingStatementsAtTop
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_placeExistingUsingStatementsAtTop, false);
            }
            set
            {
                Options.SetBool(_placeExistingUsingStatementsAtTop, value);
            }
        }

        private const String _placeExistingUsingStatementsAtTop = "place_existing_using_statements_at_top";

        public static bool ConvertFinalParamsToCSharpInParams
        {
            get
            {
                // One of the settings whose default argument is true.
                return Options.GetBool(_convertFinalParamsToCSharpInParams, true);
            }
            set
            {
                Options.SetBool(_convertFinalParamsToCSharpInParams, value);
            }
        }

        private const String _convertFinalParamsToCSharpInParams = "convert_final_params_to_csharp_in_params";

        public static bool AllowExtendedInterfaces
        {
            get
            {
                // Passes true as the default, so the setting is on unless it has been turned off.
                return Options.GetBool(_allowExtendedInterfaces, true);
            }
            set
            {
                Options.SetBool(_allowExtendedInterfaces, value);
            }
        }

        private const String _allowExtendedInterfaces = "allow_extended_interfaces";

        public static bool UseVerbatimStringsInsteadOfEscapedChars
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_useVerbatimStringsInsteadOfEscapedChars, false);
            }
            set
            {
                Options.SetBool(_useVerbatimStringsInsteadOfEscapedChars, value);
            }
        }

        private const String _useVerbatimStringsInsteadOfEscapedChars = "use_verbatim_strings_instead_of_escaped_chars";

        public static bool PromoteTypesToPublic
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_promoteTypesToPublic, false);
            }
            set
            {
                Options.SetBool(_promoteTypesToPublic, value);
            }
        }

        private const String _promoteTypesToPublic = "promote_types_to_public";

        public static bool PromoteNonPrivateInstanceMethodsToPublic
        {
            get
            {
                // Passes false; this flag is stored apart from PromoteTypesToPublic, and the two
                // are read independently.
                return Options.GetBool(_promoteNonPrivateInstanceMethodsToPublic, false);
            }
            set
            {
                Options.SetBool(_promoteNonPrivateInstanceMethodsToPublic, value);
            }
        }

        private const String _promoteNonPrivateInstanceMethodsToPublic = "promote_non_private_instance_methods_to_public";

        public static String DefaultNamespaceIfPackageMissing
        {
            get
            {
                // The only string setting here: it passes an empty string as the default, and the
                // setter stores whatever text it is given.
                return Options.GetString(_defaultNamespaceIfPackageMissing, "");
            }
            set
            {
                Options.SetString(_defaultNamespaceIfPackageMissing, value);
            }
        }

        private const String _defaultNamespaceIfPackageMissing = "default_namespace_if_package_missing";

        public static bool FunctionalInterfacesToDelegates
        {
            get
            {
                // Passes true as the default value.
                return Options.GetBool(_functionalInterfacesToDelegates, true);
            }
            set
            {
                Options.SetBool(_functionalInterfacesToDelegates, value);
            }
        }

        private const String _functionalInterfacesToDelegates = "functional_interfaces_to_delegates";

        public static bool AddUsingStatementsToMinimizeNamespaceReferences
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_addUsingStatementsToMinimizeNamespaceReferences, false);
            }
            set
            {
                Options.SetBool(_addUsingStatementsToMinimizeNamespaceReferences, value);
            }
        }

        private const String _addUsingStatementsToMinimizeNamespaceReferences = "add_using_statements_to_minimize_namespace_references";

        public static bool PromoteNestedClassPrivateMembersToInternal
        {
            get
            {
                // Passes true as the default value.
                return Options.GetBool(_promoteNestedClassPrivateMembersToInternal, true);
            }
            set
            {
                Options.SetBool(_promoteNestedClassPrivateMembersToInternal, value);
            }
        }

        private const String _promoteNestedClassPrivateMembersToInternal = "promote_nested_class_private_members_to_internal";

        public static bool UseStringComparisonForStringMethods
        {
            get
            {
                // Passes true as the default value.
                return Options.GetBool(_useStringComparisonForStringMethods, true);
            }
            set
            {
                Options.SetBool(_useStringComparisonForStringMethods, value);
            }
        }

        /// <summary>
        /// The key text does not follow the property name, so it must be kept as it is to keep
        /// reading saved values.
        /// </summary>
        private const String _useStringComparisonForStringMethods = "use_stringcomparison.ordinal_for_string_methods";

        public static bool ConvertHashMapGetToStrictEquivalent
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_convertHashMapGetToStrictEquivalent, false);
            }
            set
            {
                Options.SetBool(_convertHashMapGetToStrictEquivalent, value);
            }
        }

        private const String _convertHashMapGetToStrictEquivalent = "convert_hashmap_get_to_strict_equivalent";

        public static bool ConvertMethodsToProperties
        {
            get
            {
                // Passes true as the default value.
                return Options.GetBool(_convertMethodsToProperties, true);
            }
            set
            {
                Options.SetBool(_convertMethodsToProperties, value);
            }
        }

        /// <summary>
        /// The key is shorter than the property name; both the getter and the setter use this same
        /// constant.
        /// </summary>
        private const String _convertMethodsToProperties = "methods_to_properties";

        public static bool ConvertMethodsToPropertiesIncludeIsPrefixMethods
        {
            get
            {
                // Passes true. This flag is stored separately from ConvertMethodsToProperties, and
                // nothing here links the two.
                return Options.GetBool(_convertMethodsToPropertiesIncludeIsPrefixMethods, true);
            }
            set
            {
                Options.SetBool(_convertMethodsToPropertiesIncludeIsPrefixMethods, value);
            }
        }

        private const String _convertMethodsToPropertiesIncludeIsPrefixMethods = "methods_to_properties_include_is";

        public static bool ConvertToAutoPropertiesIfPossible
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_convertToAutoPropertiesIfPossible, false);
            }
            set
            {
                Options.SetBool(_convertToAutoPropertiesIfPossible, value);
            }
        }

        private const String _convertToAutoPropertiesIfPossible = "convert_to_auto_properties_if_possible";

        public static bool ConvertComplexEnumsToClasses
        {
            get
            {
                // Passes true as the default value.
                return Options.GetBool(_convertComplexEnumsToClasses, true);
            }
            set
            {
                Options.SetBool(_convertComplexEnumsToClasses, value);
            }
        }

        private const String _convertComplexEnumsToClasses = "convert_complex_enums_to_classes";

        public static bool EnumTypesToNullableTypes
        {
            get
            {
                // Reads the key held in _nullableEnums, whose name differs from the property's.
                return Options.GetBool(_nullableEnums, false);
            }
            set
            {
                Options.SetBool(_nullableEnums, value);
            }
        }

        private const String _nullableEnums = "enum_types_to_nullable_types";

        public static bool UseNullableDecimal
        {
            get
            {
                // Passes false; this flag and the DateTime, BigInteger and Guid flags below are
                // each stored under their own key.
                return Options.GetBool(_useNullableDecimal, false);
            }
            set
            {
                Options.SetBool(_useNullableDecimal, value);
            }
        }

        private const String _useNullableDecimal = "use_nullable_decimal";


        public static bool UseNullableDateTime
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_useNullableDateTime, false);
            }
            set
            {
                Options.SetBool(_useNullableDateTime, value);
            }
        }

        private const String _useNullableDateTime = "use_nullable_datetime";

        public static bool UseNullableBigInteger
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_useNullableBigInteger, false);
            }
            set
            {
                Options.SetBool(_useNullableBigInteger, value);
            }
        }

        private const String _useNullableBigInteger = "use_nullable_biginteger";


        public static bool UseNullableGuid
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_useNullableGuid, false);
            }
            set
            {
                Options.SetBool(_useNullableGuid, value);
            }
        }

        private const String _useNullableGuid = "use_nullable_guid";

        /// <summary>
        /// When set, the folder conversion leaves out its pass that turns wildcard type arguments of
        /// method parameters into type parameters.
        /// </summary>
        public static bool AddSingleInterfaceTypeArgumentToGenerics
        {
            get
            {
                // Passes false as the default value.
                return Options.GetBool(_addSingleInterfaceTypeArgumentToGenerics, false);
            }
            set
            {
                Options.SetBool(_addSingleInterfaceTypeArgumentToGenerics, value);
            }
        }

        /// <summary>
        /// The key matches the property name, not the behaviour described in the property's
        /// summary.
        /// </summary>
        private const String _addSingleInterfaceTypeArgumentToGenerics = "add_single_interface_type_argument_to_generics";

    }
}
