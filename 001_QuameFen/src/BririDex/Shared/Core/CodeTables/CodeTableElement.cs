namespace BririDex.Shared.Core.CodeTables
{
    /// <summary>
    /// One row of a code table: the text shown for a code, and the code stored or sent.
    /// </summary>
    public class CodeTableElement<TDisplay, TCode>
    {
        public CodeTableElement(TDisplay oDisplay, TCode oCode)
        {
            Display = oDisplay;
            Code = oCode;
        }

        public TDisplay Display { get; private set; }
        public TCode Code { get; private set; }

        public override string ToString()
        {
            return Display?.ToString() ?? "";
        }
    }
}
