/*
 * Lets a node report which devices it belongs to: one device, any or all of a set, each check
 * optionally also requiring the node to be enabled.
 */
using System.Collections.Generic;

namespace QuaneDor.Info.Base
{
    public interface IRetomChildNode
    {
        /// <summary>
        /// RetomInfo links the node to its IInfo and can be reassigned.
        /// </summary>
        IInfo RetomInfo { get; set; }
        bool IsContainsRetom(Retom retom);
        bool IsContainsRetomAndEnabled(Retom retom);
        bool IsContainsAnyRetoms(IEnumerable<Retom> retoms);
        bool IsContainsAllRetoms(IEnumerable<Retom> retoms);
        bool IsContainsAnyRetomAndEnabled(IEnumerable<Retom> retoms);
        bool IsContainsAllRetomAndEnabled(IEnumerable<Retom> retoms);
        Retom ParentRetom{ get; }
    }
}
