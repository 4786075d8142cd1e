using System.Collections.Generic;
using System.Linq;

namespace BririDex.Shared.Core.CodeTables
{
    /// <summary>
    /// An ordered list of codes with the text shown for each, as a spinner offers them. Codes are
    /// matched with the table's comparer (string tables ignore case).
    /// </summary>
    public abstract class CodeTable<TDisplay, TCode>
    {
        private readonly List<CodeTableElement<TDisplay, TCode>> m_oElements = new List<CodeTableElement<TDisplay, TCode>>();
        private readonly IEqualityComparer<TCode> m_oComparer;

        protected CodeTable() : this(EqualityComparer<TCode>.Default)
        {

        }

        protected CodeTable(IEqualityComparer<TCode> oComparer)
        {
            m_oComparer = oComparer;
        }

        /// <summary>
        /// The rows in the order they are offered.
        /// </summary>
        public IReadOnlyList<CodeTableElement<TDisplay, TCode>> Elements => m_oElements;

        /// <summary>
        /// The first row with the code; null when the table has none.
        /// </summary>
        public CodeTableElement<TDisplay, TCode> Match(TCode oCode)
        {
            return m_oElements.FirstOrDefault(e => m_oComparer.Equals(e.Code, oCode));
        }

        /// <summary>
        /// The text of the first row with the code; default (null) when the table has none.
        /// </summary>
        public TDisplay MatchCodeGetDisplay(TCode oCode)
        {
            CodeTableElement<TDisplay, TCode> oElement = Match(oCode);

            return (oElement != null) ? oElement.Display : default(TDisplay);
        }

        protected void Add(TDisplay oDisplay, TCode oCode)
        {
            m_oElements.Add(new CodeTableElement<TDisplay, TCode>(oDisplay, oCode));
        }
    }
}
