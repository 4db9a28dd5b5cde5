/*
 * One packaging option for a service, whose price is a decimal.
 */
namespace Cyribex.Models
{
    public class ServiceEmballage
    {
         public int idservice { get; set; }
         public string libemballage { get; set; }
         public string description { get; set; }
         public decimal prixttc { get; set; }

    }
}
