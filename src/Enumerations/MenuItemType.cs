/*
 * Menu destinations. No values are given, so History is 0 and the rest count up.
 */
namespace Cyribex.Enumerations
{
    public enum MenuItemType
    {
        History,
        SuiviColis,
        Tarifs,
        Agences,
        Reclamations,
        Assistance,
    }
}
