/*
 * Plain row of search history, where every field, the date included, is a string.
 */
namespace Cyribex.Models
{
    public class Historique
    {
        public string Code { get; set; }
        public string Status { get; set; }
        public string DateRecherche { get; set; }
        public string StatusColor { get; set; }
    }
}
