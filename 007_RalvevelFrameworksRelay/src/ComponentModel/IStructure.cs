/*
 * Lets an object announce through one event that its structure changed.
 */
using System;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
    public interface IStructure
    {
        event EventHandler StructureChanged;
    }
}
