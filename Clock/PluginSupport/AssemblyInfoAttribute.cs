/*
 * Attribute that takes a string argument and discards it.
 */
using System;
using System.Runtime.CompilerServices;


namespace PluginSupport
{
    public class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
        }
    }
}
