/*
 * Runs a keyword-driven chat assistant that answers typed questions and guides the user through
 * parcel tracking and a price quote over several messages. On_Btn_Envoyer_Tapped lowercases the
 * question and picks a reply from a fixed else-if chain. It then appends the question and the
 * reply to Conversation. Private flags remember which step of the tracking or quote dialogue is in
 * progress between messages, while the regime, the chosen country or city and the weight are kept
 * in fields. InitializeAsync must run first, because it creates Conversation and loads the country
 * and city lists that the destination lookups search.
 */
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    public class AssistanceViewModel : ViewModelBase
    {
        #region Members

        IPaysDataService _paysDataService;
        IVillesDataService _villesDataService;
        IProduitsDataService _produitsDataService;
        ITrackingDataService _trackingDataService;
        ITarifsDataService _tarifsDataService;

        /// <summary>
        /// Loaded once in InitializeAsync; GetPays and GetVille return null while these lists are
        /// null or empty.
        /// </summary>
        private List<Pays> Pays;
        private List<Villes> Villes;

        private ObservableCollection<AssistanceModel> _conversation;

        private string _question;
        private string _answer;
        private string _codeSuivi;
        private string _regime;

        /// <summary>
        /// Dialogue state kept between messages: IsSuivi waits for a tracking code and IsTarif
        /// marks a quote in progress. IsRegime means national or international was chosen, IsPays
        /// that the destination is a country, and IsDestination that a destination was matched.
        /// </summary>
        private bool IsSuivi = false;
        private bool IsTarif = false;
        private bool IsRegime = false;
        private bool IsPoids = false;
        private bool IsDestination = false;
        private bool IsPays = false;

        /// <summary>
        /// Destination picked during the quote. Only the one matching _regime gets filled, because
        /// both are cleared when the regime is chosen.
        /// </summary>
        private Pays pays;
        private Villes ville;

        /// <summary>
        /// Last weight typed, rounded to three decimals before it is priced.
        /// </summary>
        private decimal Poids;

        #endregion

        #region Constructor    

        public AssistanceViewModel(
            IConnectionService connectionService,
            IPaysDataService paysDataService,
            IVillesDataService villesDataService,
            IProduitsDataService produitsDataService,
            ITrackingDataService trackingDataService,
            ITarifsDataService tarifsDataService,
			INavigationService navigationService,
			IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            _paysDataService = paysDataService;
            _villesDataService = villesDataService;
            _produitsDataService = produitsDataService;
            _trackingDataService = trackingDataService;
            _tarifsDataService = tarifsDataService;
        }

        #endregion

        #region Main Page Methods

        public ObservableCollection<AssistanceModel> Conversation
        {
            get
            {
                return _conversation;
            }
            set
            {
                if (_conversation == value)
                    return;

                _conversation = value;
                OnPropertyChanged("Conversation");
            }
        }

        /// <summary>
        /// Accepts letters and digits only, so a tracking code with spaces or dashes inside falls
        /// through to the not-understood reply.
        /// </summary>
        Regex rAlphanumeric = new Regex(@"^[a-zA-Z0-9]*$");

        public string Question
        {
            get
            {
                return _question;
            }
            set
            {
                if (_question == value)
                    return;

                _question = value;
                OnPropertyChanged("Question");
            }
        }

        public ICommand Btn_Envoyer_Tapped { get { return new Command(On_Btn_Envoyer_Tapped); } }

        /// <summary>
        /// Clears the step flags so that a new topic starts fresh. IsPays is left as it is, because
        /// it is only read once IsRegime has been set again together with it.
        /// </summary>
        private void InitBools()
        {
            IsSuivi = false;
            IsTarif = false;
            IsRegime = false;
            IsDestination = false;
            IsPoids = false;
        }

        /// <summary>
        /// Keyword branches are tested before the state branches, so a message containing a keyword
        /// such as code, colis or tarif always restarts that topic, even in the middle of a
        /// dialogue. Any exception is swallowed, which leaves nothing appended and Question keeping
        /// its text; the same happens when Conversation is still null.
        /// </summary>
        private async void On_Btn_Envoyer_Tapped()
        {
            try
            {
                if (string.IsNullOrEmpty(Question))
                    return;

                // Lowercasing makes the keyword tests case-insensitive. It also means a tracking
                // code is looked up in lowercase, so LS817281912MA is sent as ls817281912ma.
                var userQuestion = Question.ToLower();

                // The user and bot bubbles are built up front, and the bot text is filled by
                // whichever branch matches.
                AssistanceModel user = new AssistanceModel(false, true, userQuestion);
                AssistanceModel bot = new AssistanceModel(true, false, string.Empty);

                if (userQuestion.Contains("bonjour"))
                {
                    InitBools();
                    bot.Message = "Bonjour comment puis-je vous aider ?";
                }

                // Localisation
                else if (userQuestion.Contains("position") || userQuestion.Contains("ville"))
                {
                    InitBools();

                    var locator = CrossGeolocator.Current;
                    if (locator.IsGeolocationAvailable)
                    {
                        if (locator.IsGeolocationEnabled)
                        {
                            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                            // Only the first address's locality is reported; a null or empty
                            // result gives the not-found reply.
                            var address = await Plugin.Geolocator.CrossGeolocator.Current.GetAddressesForPositionAsync(position);
                            var myAdr = address?.FirstOrDefault();
                            if (myAdr != null)
                            {
                                bot.Message = "Votre GPS indique que vous êtes à " + myAdr.Locality;
                            }
                            else
                            {
                                bot.Message = "Désolé je n'ai pas pu trouver votre position !";
                            }
                        }
                        else
                        {
                            bot.Message = "Merci d'activer votre localisation";
                        }
                    }
                    else
                    {
                        bot.Message = "Merci d'autoriser l'accés à votre localisation";
                    }
                }

                // Numéro d'assistance
                else if (userQuestion.Contains("numéro") || userQuestion.Contains("numero") || userQuestion.Contains("telephone") || userQuestion.Contains("teléphone") || userQuestion.Contains("télephone") || userQuestion.Contains("téléphone") || userQuestion.Contains("contact") || userQuestion.Contains("appel"))
                {
                    InitBools();
                    bot.Message = "Le centre d'assistance Courrier Rapide est à votre disposition de 9h à 18h, du Lundi au Vendredi, sauf jours fériés.\nContactez-nous au 080 000 00 00";
                }

                // Services
                else if (userQuestion.Contains("services") || userQuestion.Contains("chatbot"))
                {
                    InitBools();
                    bot.Message = "Je suis un Chat Bot Courrier Rapide et je peux vous aider à: \n-Afficher les agences à proximité-\n-Faire le suivi d'un colis-\n-Calculer le tarif d'un envoi-\n-Vous donner notre numéro d'assistance-";
                }

                // Suivi colis
                else if (userQuestion.Contains("suivi") || userQuestion.Contains("colis") || userQuestion.Contains("code") || userQuestion.Contains("tracking"))
                {
                    bot.Message = "Veuillez écrire votre code de suivi.\nExemple: LS817281912MA";
                    InitBools();
                    IsSuivi = true;
                }

                // Agence
                else if (userQuestion.Contains("agence"))
                {
                    bot.Message = "Merci de patienter... \n ";
                    InitBools();
                    
                    // Navigation is not awaited, so the waiting reply is still appended to the
                    // conversation below.
                    this._navigationService.NavigateToAsync<AgenceViewModel>();
                }

                // Tarif
                else if (userQuestion.Contains("tarif") || userQuestion.Contains("prix"))
                {
                    bot.Message = "S'agit-il d'un envoi national ou international ?";
                    InitBools();
                    IsTarif = true;
                }
                else if (IsSuivi && rAlphanumeric.IsMatch(userQuestion.Trim()))
                {
                    // IsSuivi stays set after a lookup, so further codes can be sent one after
                    // another without asking for a code again.
                    _codeSuivi = userQuestion.Trim();
                    bot.Message = "Voici le resultat de votre recherche... \n ";
                    var tracks = await _trackingDataService.GetTrackingCodeBordereau(_codeSuivi);
                    // Each tracking event becomes one text block. SelectMany over the strings
                    // yields their characters, and Concat joins them back into the same text.
                    bot.Message += tracks == null || tracks.Count() == 0 ? "Ce code de suivi est inexistant, Réessayez à nouveau." :
                    string.Concat(tracks.SelectMany(x => " Etat : " + x.etat + " \n  Date d'etat : " + x.date_etat + " \n  Lieu : " + x.lieu + " \n  Libelle de service : " + x.libelle_service + " \n  Anomalie : " + x.anomalie + " \n  Mesure anomalie : " + x.mesureanomalie + " \n \n "));
                } // Tarifs
                else if (IsTarif && ((userQuestion.Trim().Equals("national") || userQuestion.Trim().Equals("international"))))
                {
                    // Worked trace: after tarif, replying national sets _regime to NAT and asks
                    // for a city, while international sets INT and IsPays and asks for a country.
                    // Both replies clear any previous destination and require a new match.
                    bot.Message = userQuestion.Trim().Equals("national") ? "Quelle est la ville de destination ?" : "Quelle est le pays de destination ?";
                    _regime = userQuestion.Trim().Equals("national") ? "NAT" : "INT";
                    IsPays = userQuestion.Trim().Equals("national") ? false : true;
                    IsRegime = true;
                    IsDestination = false;
                    pays = null;
                    ville = null;
                }
                else if (IsTarif && IsRegime && IsDestination)
                {
                    try
                    {
                        // Only a dot decimal is accepted. 1.2 parses, while 1,2 or -1 throw and
                        // become 0, which then asks for the weight again.
                        Poids = decimal.Parse(userQuestion.Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        Poids = 0;
                    }

                    // For example, 1.23456 becomes 1.235 before it is priced.
                    Poids = Math.Round(Poids, 3);

                    if (Poids > 0)
                    {
                        if (_regime == "NAT")
                        {
                            var tarifPostal = await _tarifsDataService.GetTarifNational(Poids);
                            bot.Message = tarifPostal == null ? "Quel est le poids du colis en Kg ?\nex: 1.2" : tarifPostal.libelle_produit + " sans CRBT : " + tarifPostal.tarif_ttc.ToString() + " Dh \n* Frais de Paiement à la liraison (CRBT) : " + tarifPostal.crbt.ToString() + " Dh \n";
                        }
                        else
                        {
                            // pays is non-null here, because IsDestination is only set after a
                            // match and the INT path looks up only a country. The weight is sent
                            // as invariant text, such as 1.2.
                            var tarifIntern = await _tarifsDataService.GetTarifInternational(Poids.ToString(CultureInfo.InvariantCulture), pays.codepays);
                            bot.Message = tarifIntern == null || tarifIntern.Count() == 0 ? "Quel est le poids du colis en Kg ?\nex: 1.2" : string.Concat(tarifIntern.SelectMany(x => $"Nom du produit : {x.libelle_produit} \n Montant TTC : {x.tarif} dh \n "));
                        }

                        // Both pricing branches fall back to the weight prompt when nothing is
                        // found, so comparing with that text detects the no-result case, and the
                        // step flags are then cleared.
                        if (bot.Message.Equals("Quel est le poids du colis en Kg ?\nex: 1.2"))
                        {
                            InitBools();
                        }
                    }
                    else
                    {
                        bot.Message = "Quel est le poids du colis en Kg ?\nex: 1.2";
                    }
                }
                else if (IsTarif && IsRegime)
                {
                    // Only one of pays or ville is looked up each turn; the other was cleared when
                    // the regime was chosen, and IsDestination is set when either is non-null.
                    if (IsPays)
                        pays = GetPays(userQuestion);
                    else
                        ville = GetVille(userQuestion);

                    // With no match, the same destination question is asked again and
                    // IsDestination stays false. For example, an unknown city keeps the dialogue
                    // at this step until a name matches.
                    bot.Message = ville == null && pays == null ? (IsPays ? "Quelle est le pays de destination ?" : "Quelle est la ville de destination ?") : "Quel est le poids du colis en Kg ?\nex: 1.2";

                    IsDestination = ville != null || pays != null ? true : false;
                }
                else
                {
                    bot.Message = "Désolé je n'ai pas compris votre question !";
                }

                Conversation.Add(user);
                Conversation.Add(bot);
                Question = string.Empty;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the first country, in list order, whose name contains the search text, ignoring
        /// case; when a short text such as fr matches several names, the earliest one wins. The
        /// search text is the whole lowercased message, so extra words around the name make the
        /// match fail.
        /// </summary>
        private Pays GetPays(string pays)
        {
            try
            {
                if (string.IsNullOrEmpty(pays) || Pays == null || Pays.Count == 0)    
                    return null;

                return Pays.FirstOrDefault(p => p.nompays.ToUpper().Contains(pays.ToUpper()));
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same matching rule as GetPays, applied to the city list.
        /// </summary>
        private Villes GetVille(string ville)
        {
            try
            {
                if (string.IsNullOrEmpty(ville) || Villes == null || Villes.Count == 0)
                    return null;

                return Villes.FirstOrDefault(v => v.nomville.ToUpper().Contains(ville.ToUpper()));
            }
            catch(Exception)
            {
                return null;
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Called on navigation, before any message can be sent. Conversation is created before the
        /// lists load, so if a load fails the greeting is missing. Later messages can still be
        /// added in that case, and destination lookups then return null.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            try
            {
                IsBusy = true;

                Conversation = new ObservableCollection<AssistanceModel>();
                this.Pays = (await _paysDataService.GetAllPaysAsync()).ToList();
                this.Villes = (await _villesDataService.GetAllVillesAsync()).ToList();

                Conversation.Add(new AssistanceModel(true, false, "Bonjour comment puis-je vous aider ?"));
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
