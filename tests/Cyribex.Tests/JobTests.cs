/*
 * End-to-end tests, one per user job, that drive the running app through AppDriver. Each test
 * starts the app, acts on controls picked by a text selector (entry, button, tap, picker, menu),
 * and waits until the rendered screen text or the page title matches. List items show up as lines
 * containing "] row: " and map markers as lines starting with "pin: ". Rows and Track are shared
 * with the rule classes in PageRules.
 */
using System.Linq;
using Cyribex.Views;
using Xunit;

namespace Cyribex.Tests
{
    /// <summary>One test a job, through the app as the host starts it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Keeps only the list lines and cuts each one after the first "row: ", which is 5
        /// characters long. A line ending in "] row: NOS TARIFS" gives "NOS TARIFS". The rows keep
        /// their screen order.
        /// </summary>
        internal static string[] Rows(AppDriver app) =>
            app.Screen.Lines.Where(l => l.Contains("] row: ")).Select(l => l.Substring(l.IndexOf("row: ") + 5)).ToArray();

        /// <summary>
        /// Only fills the tracking entry and presses search; it does not wait. Callers follow it
        /// with WaitShows, WaitFor or WaitAlert.
        /// </summary>
        internal static void Track(AppDriver app, string code)
        {
            app.Act("entry \"Code de livraison\"", code);
            app.Act("button \"CHERCHER\"");
        }

        [Fact]
        public void Start_ShowsHomeInMainViewWithSixMenuEntries()
        {
            var app = AppDriver.Start();
            Assert.IsType<MainView>(app.OnUi(() => app.Session.App.MainPage));
            app.Command("menu");
            // Waiting for exactly six rows comes first, so the exact comparison below never sees a
            // menu that is only partly drawn.
            app.WaitFor(s => Rows(app).Length == 6);
            Assert.Equal(new[] { "SUIVI DE COLIS", "MON HISTORIQUE", "NOS TARIFS", "AGENCES A PROXIMITE", "RECLAMATIONS", "ASSISTANCE" }, Rows(app));
        }

        [Fact]
        public void MenuSuiviDeColis_ReplacesTheRootWithANewHome()
        {
            var app = AppDriver.Start();
            // The first root is kept so the test can show that SUIVI DE COLIS installs a new page
            // rather than returning to the old one.
            var first = app.OnUi(() => app.Session.App.MainPage);
            app.Menu("NOS TARIFS");
            app.WaitFor(s => s.Title == "NOS TARIFS");
            app.Menu("SUIVI DE COLIS");
            app.WaitFor(s => s.Title == "SUIVI DE COLIS");
            Assert.NotSame(first, app.OnUi(() => app.Session.App.MainPage));
        }

        [Fact]
        public void FooterTabs_OpenTheirPages()
        {
            var app = AppDriver.Start();
            app.Act("tap \"AGENCES\"");
            app.WaitFor(s => s.Title == "AGENCES");
            app.Act("tap \"NOS TARIFS\"");
            app.WaitFor(s => s.Title == "NOS TARIFS");
        }

        [Fact]
        public void TrackingACode_ShowsItsResultAndKeepsItInTheHistory()
        {
            var app = AppDriver.Start();
            Track(app, "CD123456789MA");
            // Both pins must appear, the delivery agency and the deposit agency, each with its
            // coordinates. The first row is the Livré event, and there are five rows in all.
            app.WaitShows("\"Livré\"", "pin: Livré Casablanca Anfa (33.5889, -7.6319)", "pin: Déposé Rabat Hassan (34.0224, -6.8340)");
            Assert.Equal("04/12/2026 | 11:52 | o | Livré | Casablanca Anfa", Rows(app)[0]);
            Assert.Equal(5, Rows(app).Length);
            app.Act("tap \"information.png\"");
            app.WaitShows("\"Colis national\"", "\"2.5 kg\"");
            // Leaving through a footer tab before opening the history checks that the code was
            // recorded during the search itself. The history row starts with the code and ends
            // with its last state.
            app.Act("tap \"NOS TARIFS\"");
            app.WaitFor(s => s.Title == "NOS TARIFS");
            app.Menu("MON HISTORIQUE");
            app.WaitFor(s => Rows(app).Any(r => r.StartsWith("CD123456789MA |") && r.EndsWith("| Livré")));
        }

        [Fact]
        public void ScanFromHome_OpensTheResultOfTheScannedCode()
        {
            var app = AppDriver.Start();
            app.Act("tap \"ScanCode.png\"");
            app.WaitFor(s => s.Title == "SCANNER");
            app.Act("entry \"Code\"", "EE987654321MA");
            app.Act("button \"SCANNER\"");
            app.WaitFor(s => s.Title == "RESULTAT DU SUIVI");
            app.WaitShows("\"EE987654321MA\"", "\"En transit\"");
        }

        [Fact]
        public void Tariffs_NationalByWeightAndInternationalByChargeableWeight()
        {
            var app = TarifRules.OpenTariffs(false);
            app.Act("entry \"Poids (Kg)\"", "2");
            app.Act("button \"CHERCHER\"");
            // The expected strings are compared exactly, spacing included. At 2 kg the national
            // price is 30 Dh, plus the 10 Dh CRBT fee.
            app.WaitShows("\"Colis national sans CRBT :  /  30 Dh\"", "(CRBT) :  / 10 Dh");

            app.Act("tap \"INTERNATIONAL\"");
            app.WaitShows("picker \"Pays de destination\"");
            // 30 x 30 x 30 / 5000 = 5 kg in whole numbers (not 5.4), which beats the actual 1 kg.
            TarifRules.SearchInternational(app, "1", "France", "30");
            app.WaitFor(s => Rows(app).Contains("Colis Express International | 324 Dh") && Rows(app).Contains("Colis Economique International | 216 Dh"));
        }

        [Fact]
        public void Agencies_NearestFirstFromTheGpsPosition_AndSearchByName()
        {
            var app = AppDriver.Start();
            app.Menu("AGENCES A PROXIMITE");
            app.WaitShows("pin: ");
            var pins = app.Screen.Lines.Where(l => l.StartsWith("pin: ")).ToArray();
            // Eight pins: the user's own position comes first, then seven agencies nearest first.
            // Casablanca Anfa comes second at 2.1 km and Rabat Agdal fifth.
            Assert.Equal(8, pins.Length);
            Assert.Equal("pin: Ma position (33.5731, -7.5898)", pins[0]);
            Assert.StartsWith("pin: Casablanca Anfa 2.1 km", pins[1]);
            Assert.StartsWith("pin: Rabat Agdal", pins[4]);
            // Typing without searching only fills the suggestions. These are lines starting with
            // six spaces and "- ", which Substring(8) strips.
            app.Act("entry \"Choisir une agence\"", "casa");
            Assert.Equal(new[] { "Casablanca Anfa", "Casablanca Maarif", "Casablanca Ain Sebaa" },
                app.WaitFor(s => true).Lines.Where(l => l.StartsWith("      - ")).Select(l => l.Substring(8)));
            app.Act("entry \"Choisir une agence\"", "tanger centre");
            app.Act("button \"CHERCHER\"");
            // After a search by name only that agency's pin is left; the own-position pin is gone
            // as well.
            app.WaitFor(s => s.Lines.Where(l => l.StartsWith("pin: ")).SequenceEqual(new[] { "pin: Tanger Centre (35.7673, -5.8000)" }));
        }

        [Fact]
        public void History_DeletingAnEntryUpdatesListAndCount()
        {
            var app = AppDriver.Start();
            Track(app, "LS817281912MA");
            app.WaitShows("\"Expédié\"");
            app.Menu("MON HISTORIQUE");
            app.WaitFor(s => Rows(app).Any(r => r.StartsWith("LS817281912MA |")));
            // The third screen line holds the history count in quotes. It must equal the number of
            // rows before the delete.
            var count = int.Parse(app.Screen.Lines[2].Trim('"'));
            Assert.Equal(Rows(app).Length, count);
            // The delete is sent as a command built from the screen index of the code's row, plus
            // one.
            app.Command((app.Screen.Find("row: LS817281912MA") + 1).ToString());
            // Both effects are awaited together: the row disappears and the quoted count drops by
            // exactly one.
            app.WaitFor(s => !Rows(app).Any(r => r.StartsWith("LS817281912MA")) && s.Lines[2] == $"\"{count - 1}\"");
            app.Act("tap \"nouveausuivi.png\"");
            app.WaitFor(s => s.Title == "SUIVI DE COLIS");
        }

        [Fact]
        public void Complaint_IsSentThenTheFormIsClearedAndHidden()
        {
            var app = ComplaintRules.OpenForm();
            app.Act("entry \"Nom *\"", "Alami");
            app.Act("entry \"Prénom *\"", "Sara");
            app.Act("entry \"Téléphone *\"", "0600000000");
            // The message field has an empty label, so its selector is entry "".
            app.Act("entry \"\"", "Colis abîmé");
            app.Act("button \"Envoyer\"");
            AppDriver.WaitAlert("Votre réclamation a été prise en charge");
            // After a successful send the form is hidden: "Contactez-Nous" is back and the Nom
            // entry is gone. Reopening it below shows every field empty.
            app.WaitFor(s => s.Find("Contactez-Nous") > 0 && s.Find("entry \"Nom *\"") < 0);
            app.Act("tap \"Contactez-Nous\"");
            app.WaitShows("entry \"Nom *\": \"\"", "entry \"Téléphone *\": \"\"", "entry \"\": \"\"");
        }

        [Fact]
        public void Chatbot_TariffDialogueGivesANationalPrice_ThenAnInternationalOne()
        {
            AppDriver.OnCommaDevice(() =>
            {
                var app = ChatbotRules.OpenChat();
                ChatbotRules.Say(app, "tarif");
                ChatbotRules.Say(app, "national");
                ChatbotRules.Say(app, "Rabat");
                // On the comma device the chatbot still reads "1.2" with a dot, giving the
                // national price of 30 Dh plus 10 Dh CRBT.
                Assert.Equal("Colis national sans CRBT : 30 Dh  / * Frais de Paiement à la liraison (CRBT) : 10 Dh  /", ChatbotRules.Say(app, "1.2"));
                // The city of the national dialogue does not stand for a country.
                ChatbotRules.Say(app, "international");
                // "Atlantis" is not taken as a country, so the question is asked again.
                Assert.Equal("Quelle est le pays de destination ?", ChatbotRules.Say(app, "Atlantis"));
                ChatbotRules.Say(app, "France");
                // 1.5 kg to France gives 180 dh, the same amount the tariffs page shows for 1.5 kg
                // with 10 cm sides in TarifRules.
                Assert.StartsWith("Nom du produit : Colis Express International  /  Montant TTC : 180 dh", ChatbotRules.Say(app, "1.5"));
            });
        }
    }
}
