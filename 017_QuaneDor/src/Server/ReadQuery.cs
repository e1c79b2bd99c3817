/*
 * Carries an XML query together with a Handled flag that a receiver can set once it has dealt with
 * the query.
 */
using System.Xml.Linq;

namespace QuaneDor.Server
{
    public class ReadQuery
    {
        public XElement xquery { get; set; }
        public bool Handled { get; set; }
    }
}
