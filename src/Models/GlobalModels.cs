/*
 * Both enums start at 1, so the default value 0 names no member.
 */
namespace Cyribex.Models
{
    public enum StatutTypeAgence
    {
        ABB = 1,
        PR = 2,
        AMANA = 3
    }
    public enum StatutType
    {
        Start = 1,
        End = 2,
        Livre = 3,
        EnCours = 4
    }
}
