/*
 * Exposes Type properties such as IsClass, BaseType and Assembly as extension methods, each
 * forwarding straight to the property of the same name, so call-style code like type.IsClass()
 * compiles against Type. A null type throws NullReferenceException at the property access.
 */
using System;

namespace System.Reflection
{
	public static class ReverseTypeExtender
    {
        public static bool IsClass(this Type type) => type.IsClass;
        public static bool IsAbstract(this Type type) => type.IsAbstract;
        public static bool IsInterface(this Type type) => type.IsInterface;
        public static bool IsPrimitive(this Type type) => type.IsPrimitive;
        public static bool IsValueType(this Type type) => type.IsValueType;
        public static bool IsGenericType(this Type type) => type.IsGenericType;
        public static bool IsGenericParameter(this Type type) => type.IsGenericParameter;
        public static bool IsGenericTypeDefinition(this Type type) => type.IsGenericTypeDefinition;

        public static Type BaseType(this Type type) => type.BaseType;
        public static Assembly Assembly(this Type type) => type.Assembly;
    }
}
