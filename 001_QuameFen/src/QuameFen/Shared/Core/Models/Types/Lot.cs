namespace QuameFen.Shared.Core.Models.Types
{
    /// <summary>
    /// A lot offered in a pick list, such as the lot a towed vehicle is dropped at: the server lot
    /// id and the text shown for it.
    /// </summary>
    public class Lot
    {
        public Lot()
        {

        }

        public long ID { get; set; }
        public string Description { get; set; }
    }
}
