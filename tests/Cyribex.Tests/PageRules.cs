/*
 * Rule tests grouped by page: tariffs, agencies, tracking result, complaints, history and chatbot.
 * Most of them drive the app through AppDriver like JobTests. ResultRules and HistoryRules also
 * build a view model by hand over fakes or real services after AppDriver.Start, then inspect its
 * properties. OpenTariffs, SearchInternational, OpenForm, OpenChat and Say are static helpers that
 * JobTests reuses, and each leaves the app on a known screen before returning.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cyribex.Services.Data;
using Cyribex.Services.General;
using Cyribex.ViewModels;
using Cyribex.Views;
using Cyribex.Models;
using Xunit;

namespace Cyribex.Tests
{
    public class TarifRules
    {
        /// <summary>
        /// The "      - Rabat" suggestion line shows that the national city list has loaded, and
        /// every caller relies on this before acting. The international tab is opened only after
        /// that.
        /// </summary>
        internal static AppDriver OpenTariffs(bool international)
        {
            var app = AppDriver.Start();
            app.Menu("NOS TARIFS");
            app.WaitShows("      - Rabat");
            if (international)
            {
                app.Act("tap \"INTERNATIONAL\"");
                app.WaitShows("picker \"Pays de destination\"");
            }
            return app;
        }

        [Fact]
        public void MissingWeightCountryOrDimension_AndInvalidWeight_EachHaveTheirMessage()
        {
            // Each tuple sets one more field (the first sets none), then presses CHERCHER and
            // expects the message for the next missing field. This fixes the order of checks:
            // weight, country, height, width, then length. Because "abc" is only rejected once
            // everything is filled, the weight is parsed after all presence checks.
            OpenTariffs(true).ExpectAlerts("button \"CHERCHER\"",
                (null, null, "Merci de saisir le poids"),
                ("entry \"Poids (Kg)\"", "abc", "Merci de sélectionner le pays de destination"),
                ("picker \"Pays de destination\"", "Canada", "Merci de saisir la hauteur"),
                ("entry \"Hauteur (cm)\"", "10", "Merci de saisir la largeur"),
                ("entry \"Largeur (cm)\"", "10", "Merci de saisir la longueur"),
                ("entry \"Longueur (cm)\"", "10", "Merci de saisir un poids valide"));
        }

        /// <summary>Fills the international form with one value for the three dimensions, then searches.</summary>
        internal static void SearchInternational(AppDriver app, string weight, string country, string dimension)
        {
            app.Act("entry \"Poids (Kg)\"", weight);
            app.Act("picker \"Pays de destination\"", country);
            // The three dimensions get the same value, so a single number sets the volume. For
            // example, 10 gives 10 x 10 x 10.
            foreach (var name in new[] { "Longueur", "Largeur", "Hauteur" })
                app.Act($"entry \"{name} (cm)\"", dimension);
            app.Act("button \"CHERCHER\"");
        }

        [Fact]
        public void CommaWeightIsReadAsDecimal_AndWeightsGoWithADotFromACommaDevice()
        {
            AppDriver.OnCommaDevice(() =>
            {
                var app = OpenTariffs(false);
                app.Act("entry \"Poids (Kg)\"", "1,5");
                app.Act("button \"CHERCHER\"");
                // "1,5" is read as one and a half kilos and shown again as "1.5"; at that weight
                // the national price is 30 Dh.
                app.WaitShows("entry \"Poids (Kg)\": \"1.5\"", "30 Dh");
                app.Act("tap \"INTERNATIONAL\"");
                app.WaitShows("picker \"Pays de destination\"");
                // With 10 cm sides, 10 x 10 x 10 / 5000 = 0.2 kg, which is below 1.5 kg. The
                // actual weight therefore decides the price, 180 Dh.
                SearchInternational(app, "1.5", "France", "10");
                app.WaitFor(s => JobTests.Rows(app).Contains("Colis Express International | 180 Dh"));
            });
        }

        [Fact]
        public async Task ServersDown_SearchSaysServiceUnavailableAndHidesTheResult()
        {
            var app = OpenTariffs(false);
            app.Act("entry \"Poids (Kg)\"", "2");
            app.Act("button \"CHERCHER\"");
            // A first successful search makes the CRBT result visible. This way the final
            // assertion proves that the failed search hid the result, not that no result was ever
            // shown.
            app.WaitShows("CRBT");
            await AppDriver.ServersDown(() =>
            {
                app.Act("button \"CHERCHER\"");
                AppDriver.WaitAlert("Service Indisponible");
                // ServersDown takes a function returning a Task, and this body is synchronous.
                return Task.CompletedTask;
            });
            Assert.DoesNotContain(app.WaitFor(s => true).Lines, l => l.Contains("CRBT"));
        }

        [Fact]
        public void SwitchingClearsTheForm_AndNoResultSaysSo()
        {
            var app = OpenTariffs(true);
            app.Act("entry \"Poids (Kg)\"", "4");
            app.Act("entry \"Hauteur (cm)\"", "4");
            app.Act("tap \"NATIONAL\"");
            // Switching to NATIONAL clears the weight typed on the international form.
            app.WaitShows("picker \"Ville de destination\"", "entry \"Poids (Kg)\": \"\"");
            // 31 kg has no national price, so the search answers "Résultat introuvable" and shows
            // no CRBT line. Switching back to INTERNATIONAL must also find weight and height
            // cleared.
            app.Act("entry \"Poids (Kg)\"", "31");
            app.Act("button \"CHERCHER\"");
            AppDriver.WaitAlert("Résultat introuvable");
            Assert.DoesNotContain(app.WaitFor(s => true).Lines, l => l.Contains("CRBT"));
            app.Act("tap \"INTERNATIONAL\"");
            app.WaitShows("entry \"Poids (Kg)\": \"\"", "entry \"Hauteur (cm)\": \"\"");
        }

        [Fact]
        public void PackagingPanelOpensOnTap_AndClosingTheResultClosesBoth()
        {
            var app = OpenTariffs(false);
            app.Act("entry \"Poids (Kg)\"", "3");
            app.Act("button \"CHERCHER\"");
            // 3 kg gives 40 Dh, compared with 30 Dh at 2 kg and at 1.5 kg.
            app.WaitShows("40 Dh");
            app.Act("tap \"SERVICES D'EMBALLAGE\"");
            app.WaitFor(s => JobTests.Rows(app).Contains("Boite M | 40 x 30 x 20 cm | 15 Dh"));
            app.Act("tap \"close2.png\"");
            // Closing the result also closes the packaging panel: no rows remain, and the SERVICES
            // D'EMBALLAGE tap target is gone.
            app.WaitFor(s => JobTests.Rows(app).Length == 0 && s.Find("SERVICES D'EMBALLAGE") < 0);
        }
    }

    public class AgencyRules
    {
        [Fact]
        public void LocationOff_SaysToTurnItOn()
        {
            // Starting with gps: null means the app has no position, so opening the agencies page
            // raises the alert instead of showing pins.
            var app = AppDriver.Start(gps: null);
            app.Menu("AGENCES A PROXIMITE");
            AppDriver.WaitAlert("Merci d'activer votre localisation");
        }

        [Fact]
        public void UnknownName_IsNotFound()
        {
            var app = AppDriver.Start();
            app.Menu("AGENCES A PROXIMITE");
            app.WaitShows("pin: Ma position");
            app.Act("entry \"Choisir une agence\"", "Atlantis");
            app.Act("button \"CHERCHER\"");
            // This page's message has no accent on "Resultat", unlike the tariffs page. The alert
            // text is matched exactly.
            AppDriver.WaitAlert("Resultat introuvable");
        }
    }

    public class ResultRules
    {
        [Fact]
        public void EmptyCodeIsAskedFor_UnknownCodeSaysSoAndLeavesOneHomePage()
        {
            var app = AppDriver.Start();
            app.Act("button \"CHERCHER\"");
            AppDriver.WaitAlert("Merci de saisir votre code ou le scanner");
            JobTests.Track(app, "XX000000000MA");
            AppDriver.WaitAlert("Envoi inexistant");
            // The detail navigation stack must hold exactly one HomeView. An unknown code must
            // neither push a result page nor stack a second home.
            AppDriver.Until(() => app.OnUi(() => ((MainView)app.Session.App.MainPage).Detail.Navigation.NavigationStack
                .Select(p => p.GetType()).SequenceEqual(new[] { typeof(HomeView) })), () => "a lone HomeView");
        }

        [Fact]
        public async Task Events_AreSplitIntoDateAndTime_AndDeliveryIsLivre()
        {
            AppDriver.Start();
            var repository = new FakeRepository();
            var cache = new MemoryCache();
            repository.Answers["getTrackingPrincipalSngleSMI"] = "{\"lstsmi\":[{\"poids\":\"3\",\"libelle_produit\":\"Colis\"}]}";
            // The first event carries a date with a time, status liv and site R1. The second
            // carries a date only and no site.
            repository.Answers["getTrackingPrincipalSMI"] = "{\"lstsmi\":[{\"etat\":\"Livré\",\"date_etat\":\"04/12/2026 11:52\",\"id_statut\":\"liv\",\"code_sitebam\":\"R1\"},{\"etat\":\"Déposé\",\"date_etat\":\"02/12/2026\"}]}";
            // The agency R1 supplies the latitude that the first event is expected to take.
            repository.Answers["GetAgences"] = "[{\"Codeagence\":\"R1\",\"latitude\":\"34.0\",\"longitude\":\"-6.8\"}]";
            // The result view model asks for historique/add. Without this key, the First call in
            // FakeRepository.Answer would throw.
            repository.Answers["historique/add"] = "{}";
            var viewModel = new ResultatSuiviViewModel(new AgencesDataService(repository, cache), new HistoriquesDataService(repository, cache),
                new TrackingDataService(repository, cache), new ConnectionService(), new NavigationService(), new DialogService());
            await viewModel.InitializeAsync("CD1");
            var events = viewModel.Tracking;
            // The date and time are split at the space, and a date without a time gives "-".
            // Status liv maps to Livre, and the site code finds agency R1's latitude.
            Assert.Equal(("04/12/2026", "11:52", StatutType.Livre, "34.0"), (events[0].date_etat_affichage, events[0].time_etat, events[0].StatutCategory, events[0].latitude));
            // An event with no status counts as EnCours, and with no site its latitude stays
            // empty.
            Assert.Equal(("02/12/2026", "-", StatutType.EnCours, ""), (events[1].date_etat_affichage, events[1].time_etat, events[1].StatutCategory, events[1].latitude));
            // The state comes from the first event, and the single-tracking weight "3" is shown as
            // "3 kg".
            Assert.Equal(("Livré", "3 kg"), (viewModel.Statut, viewModel.Poids));
        }
    }

    public class ComplaintRules
    {
        internal static AppDriver OpenForm()
        {
            var app = AppDriver.Start();
            app.Menu("RECLAMATIONS");
            app.Act("tap \"Contactez-Nous\"");
            app.WaitShows("entry \"Nom *\"");
            return app;
        }

        [Fact]
        public void NameFirstNameAndPhoneAreRequiredInThatOrder_AndARefusedSendKeepsTheForm()
        {
            var app = OpenForm();
            // Name, first name and phone are checked in that order. A phone of one space passes
            // the presence check, and the send is then refused with "Service indisponible !".
            app.ExpectAlerts("button \"Envoyer\"",
                (null, null, "Merci de saisir votre nom"),
                ("entry \"Nom *\"", "Alami", "Merci de saisir votre prénom"),
                ("entry \"Prénom *\"", "Sara", "Merci de saisir votre numéro de téléphone"),
                ("entry \"Téléphone *\"", " ", "Service indisponible !"));
            // After the refusal the typed values are still in the form.
            app.WaitShows("entry \"Nom *\": \"Alami\"", "entry \"Prénom *\": \"Sara\"");
        }

        [Fact]
        public void ScannedCodeFillsTheForm_AndClosingItEmptiesTheFields()
        {
            var app = OpenForm();
            app.Act("entry \"Nom *\"", "Alami");
            app.Act("tap \"scanner.png\"");
            app.WaitFor(s => s.Title == "SCANNER");
            app.Act("entry \"Code\"", "CD123456789MA");
            app.Act("button \"SCANNER\"");
            // Scanning returns to the same form instance: the scanned code fills Code d'envoi and
            // the name typed before the scan is still there.
            app.WaitShows("entry \"Code d'envoi\": \"CD123456789MA\"", "entry \"Nom *\": \"Alami\"");
            app.Act("tap \"close2.png\"");
            app.WaitFor(s => s.Find("entry \"Nom *\"") < 0);
            app.Act("tap \"Contactez-Nous\"");
            app.WaitShows("entry \"Nom *\": \"\"", "entry \"Code d'envoi\": \"\"");
        }

        [Fact]
        public void CallAssistance_DialsTheSupportNumber()
        {
            var app = AppDriver.Start();
            app.Menu("RECLAMATIONS");
            var console = Console.Out;
            var output = new StringWriter();
            // Console.SetOut is process-wide, so the call printed by the app shows up in this
            // writer. The finally block restores the original writer even when Until throws.
            Console.SetOut(output);
            try
            {
                app.Act("tap \"contact.png\"");
                AppDriver.Until(() => output.ToString().Contains("(appel) 080000000000"), () => "the call, not " + output);
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }

    public class HistoryRules
    {
        [Fact]
        public async Task EmptyHistory_SaysNoTrackingAndCountsZero()
        {
            AppDriver.Start();
            // This test uses a real repository and an empty MemoryCache, so no history code
            // exists. The expected results are a count of "0", an empty list and the "Aucun suivi
            // effectué" alert.
            var viewModel = new HistoryViewModel(new ConnectionService(), new HistoriquesDataService(new Cyribex.Repository.GenericRepository(), new MemoryCache()),
                new NavigationService(), new DialogService());
            await viewModel.InitializeAsync(null);
            Assert.Equal("0", viewModel.NbColis);
            Assert.Empty(viewModel.Historiques);
            AppDriver.WaitAlert("Aucun suivi effectué");
        }
    }

    public class ChatbotRules
    {
        internal static string Say(AppDriver app, string message)
        {
            // The row count is taken before sending. The wait then needs exactly two new rows, the
            // message and the reply, and the last row returned is the reply.
            var before = JobTests.Rows(app).Length;
            app.Act("entry \"Votre message...\"", message);
            app.Act("button \"Envoyer\"");
            app.WaitFor(s => JobTests.Rows(app).Length == before + 2);
            return JobTests.Rows(app).Last();
        }

        internal static AppDriver OpenChat()
        {
            var app = AppDriver.Start();
            app.Menu("ASSISTANCE");
            // The greeting row shows the chat is ready before the first Say.
            app.WaitShows("row: Bonjour");
            return app;
        }

        [Fact]
        public void GeneralKeywordWinsOverAPendingStep_AndUnreadableAnswersAreAskedAgain()
        {
            var app = OpenChat();
            // "Ma position ?" gets a general answer even though no dialogue step is pending.
            Assert.Equal("Votre GPS indique que vous êtes à Casablanca", Say(app, "Ma position ?"));
            Say(app, "tarif");
            Assert.Equal("Quelle est la ville de destination ?", Say(app, "national"));
            // An unknown city repeats the city question. "fes" in lower case is accepted and leads
            // on to the weight question.
            Assert.Equal("Quelle est la ville de destination ?", Say(app, "Atlantis"));
            Assert.Equal("Quel est le poids du colis en Kg ? / ex: 1.2", Say(app, "fes"));
            // On this device "1,2" is not read as a weight, so the weight question repeats.
            Assert.Equal("Quel est le poids du colis en Kg ? / ex: 1.2", Say(app, "1,2"));
            // The keyword "mon code" wins over the pending weight step. "LS-817" is not taken as a
            // tracking code, while the full code is answered with its state.
            Assert.StartsWith("Veuillez écrire votre code de suivi.", Say(app, "mon code"));
            Assert.Equal("Désolé je n'ai pas compris votre question !", Say(app, "LS-817"));
            Assert.Contains("Etat : Expédié", Say(app, "LS817281912MA"));
        }

        [Fact]
        public void InternationalPathListsEachProduct()
        {
            var app = OpenChat();
            Say(app, "prix");
            Assert.Equal("Quelle est le pays de destination ?", Say(app, "international"));
            Say(app, "canada");
            // At 3 kg to Canada, each international product appears with its own amount in one
            // reply.
            Assert.Equal("Nom du produit : Colis Express International  /  Montant TTC : 513 dh  /  Nom du produit : Colis Economique International  /  Montant TTC : 342 dh  /", Say(app, "3"));
        }

        [Fact]
        public void AgenceKeyword_OpensTheAgenciesPage()
        {
            var app = OpenChat();
            // Say is not used here because this keyword opens the agencies page; the test waits
            // for the page title rather than for two new rows.
            app.Act("entry \"Votre message...\"", "Une agence ?");
            app.Act("button \"Envoyer\"");
            app.WaitFor(s => s.Title == "AGENCES");
        }
    }
}
