/*
 * Represents a SOAP fault code as a chain: a code with an optional namespace and an optional
 * nested subcode. Matches walks two chains in step, comparing each level by code text and
 * namespace Name. It succeeds only when both chains end at the same depth.
 */
namespace Dalledor.Onvif
{
    public class FaultCode
    {
        public FaultCode(XmlNamespaceSpecifier codeNamespace, string code, FaultCode subcode = null)
        {
            CodeNamespace = codeNamespace;
            Code = code;
            Subcode = subcode;
        }

        public XmlNamespaceSpecifier CodeNamespace { get; }
        public string Code { get; }
        public FaultCode Subcode { get; }

        private static bool AreEquivalent(FaultCode a, FaultCode b)
        {
            if (a.Code != b.Code)
            {
                return false;
            }

            // Namespaces are compared by Name alone, never by Prefix. Two null namespaces count as
            // equal; one null and one set do not.
            if (a.CodeNamespace != null)
            {
                if (b.CodeNamespace == null)
                {
                    return false;
                }

                if (a.CodeNamespace.Name != b.CodeNamespace.Name)
                {
                    return false;
                }
            }
            else if (b.CodeNamespace != null)
            {
                return false;
            }

            return true;
        }

        public bool Matches(FaultCode code)
        {
            if (code == null)
            {
                return false;
            }

            var x = this;
            var y = code;

            while (true)
            {
                if (!AreEquivalent(x, y))
                {
                    return false;
                }

                x = x.Subcode;
                y = y.Subcode;

                // The chains must end together, so env:Sender with a ter:InvalidArgs subcode does
                // not match env:Sender alone, in either direction.
                if (x == null)
                {
                    return y == null;
                }

                if (y == null)
                {
                    return false;
                }
            }
        }

        public override string ToString()
        {
            if (CodeNamespace == null)
            {
                return Code;
            }

            // Only the top level is shown, for example env:Sender; subcodes are left out.
            return CodeNamespace.Prefix + ":" + Code;
        }
    }
}
