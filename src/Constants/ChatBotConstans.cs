/*
 * Holds the chat bot's fixed text as French string constants: lowercase keywords under Questions
 * and reply texts under Answers. The class does no matching or choosing; it only names the
 * strings. The numbers shared by question and answer names are not linked by any code here.
 * Because these are const, their values are copied into calling code when that code is compiled,
 * so every user must be rebuilt after a change.
 */
namespace Cyribex.Constants
{
    public class ChatBotConstans
    {
        //=============== Questions ====================
        public const string Question1 = "bonjour";

        /// <summary>
        /// Synonyms in one group share a number, and the _1, _2 suffixes only tell them apart.
        /// </summary>
        public const string Question2_1 = "position";
        public const string Question2_2 = "ville";

        /// <summary>
        /// Spellings with and without accents each get their own constant, such as numero beside
        /// numéro or the four spellings of telephone. A new accent variant needs a new constant.
        /// </summary>
        public const string Question3_1 = "numéro";
        public const string Question3_2 = "numero";
        public const string Question3_3 = "telephone";
        public const string Question3_4 = "teléphone";
        public const string Question3_5 = "télephone";
        public const string Question3_6 = "téléphone";
        public const string Question3_7 = "contact";
        public const string Question3_8 = "appel";

        public const string Question4_1 = "services";
        public const string Question4_2 = "chatbot";

        public const string Question5_1 = "suivi";
        public const string Question5_2 = "colis";
        public const string Question5_3 = "code";
        public const string Question5_4 = "tracking";

        /// <summary>
        /// Question1 and Question7 have no suffix because each group holds a single word.
        /// </summary>
        public const string Question7 = "agence";

        public const string Question8_1 = "tarif";
        public const string Question8_2 = "prix";

        /// <summary>
        /// The word national is a substring of international, so a containment test for Question9_1
        /// also succeeds on text that holds Question9_2.
        /// </summary>
        public const string Question9_1 = "national";
        public const string Question9_2 = "international";

        /// <summary>
        /// FAQ keywords mix accented forms such as étrangers, éligible and adhérer with a
        /// hyphenated term. QuestionFAQ2_1 forms its own group.
        /// </summary>
        public const string QuestionFAQ1_1 = "statut";
        public const string QuestionFAQ1_2 = "auto-entrepreneur";
        public const string QuestionFAQ1_3 = "avantages";
        public const string QuestionFAQ1_4 = "population";
        public const string QuestionFAQ1_5 = "devenir";
        public const string QuestionFAQ1_6 = "étrangers";
        public const string QuestionFAQ1_7 = "éligible";
        public const string QuestionFAQ1_8 = "adhérer";
        public const string QuestionFAQ1_9 = "fonctionnaires";

        public const string QuestionFAQ2_1 = "personnes";

        //=============== Answers ====================
        public const string Answer1 = "Bonjour comment puis-je vous aider ?";

        /// <summary>
        /// Ends in a space, so anything concatenated after it reads as a separate word.
        /// </summary>
        public const string Answer_2_1 = "Votre GPS indique que vous êtes à ";
        public const string Answer_2_2 = "Merci d'autoriser l'accés à votre localisation";
        public const string Answer_2_3 = "Merci d'activer votre localisation";
        public const string Answer_2_4 = "Désolé je n'ai pas pu trouver votre position !";

        /// <summary>
        /// The \n puts the contact line on its own line.
        /// </summary>
        public const string Answer3 = "Le centre d'assistance Courrier Nova est à votre disposition de 9h à 18h, du Lundi au Vendredi, sauf jours fériés.\nContactez-nous au 080 000 00 00";

        /// <summary>
        /// Each capability is framed by hyphens and placed on its own line with \n. Adding one
        /// means another \n-...- segment inside the same literal.
        /// </summary>
        public const string Answer4 = "Je suis un Chat Bot Courrier Nova et je peux vous aider à: \n-Afficher les agences à proximité-\n-Faire le suivi d'un colis-\n-Calculer le tarif d'un envoi-\n-Vous donner notre numéro d'assistance-";

        /// <summary>
        /// The example code is only text shown to the user, and nothing in this class checks input
        /// against it.
        /// </summary>
        public const string Answer5 = "Veuillez écrire votre code de suivi.\nExemple: LS817281912MA";
        public const string Answer6 = "Ce code de suivi est inexistant, Réessayez à nouveau.";

        /// <summary>
        /// Answer7 and Answer7_1 end with a newline and a space, so any text appended after them
        /// starts on a new line.
        /// </summary>
        public const string Answer7 = "Merci de patienter... \n ";

        public const string Answer7_1 = "Voici le resultat de votre recherche... \n ";

        public const string Answer8 = "S'agit-il d'un envoi national ou international ?";

        public const string Answer9_1 = "Quelle est la ville de destination ?";
        public const string Answer9_2 = "Quelle est le pays de destination ?";

        /// <summary>
        /// The example uses a dot as the decimal separator.
        /// </summary>
        public const string Answer10 = "Quel est le poids du colis en Kg ?\nex: 1.2";
        public const string ErrorAnswer = "Désolé je n'ai pas compris votre question !";

        /// <summary>
        /// FAQ answers are single-line literals. In several of them # begins each listed item
        /// instead of \n, so a new item means inserting another # segment.
        /// </summary>
        public const string AnswerFAQ1_1 = "C’est un statut simplifié permettant de créer sa propre micro entreprise, institué par la loi 114.13 publiée au bulletin officiel en Mars 2015.";
        public const string AnswerFAQ1_2 = "L’auto-entrepreneur est toute personne physique qui exerce, à titre individuel, une activité industrielle, commerciale ou artisanale ou prestataire de services dont le chiffre d’affaires annuel ne dépasse pas : # 500.000,00 dirhams, pour les activités commerciales, industrielles et artisanales # 200.000,00 dirhams, pour les prestations de services";
        public const string AnswerFAQ1_3 = "# La simplification des procédures de création et de cessation # L’exemption de l’obligation d’inscription au Registre du Commerce# Le non-assujetissement à la TVA# Fiscalité réduite : 1% du chiffre d’affaires pour les activités industrielles, commerciales et artisanales et 2% pour les prestations de services # La possibilité de facturation# La possibilité d’exercer l’activité à domicile# L’insaisissabilité du domicile principal.";
        public const string AnswerFAQ1_4 = "# Porteurs de projets de création d’entreprise # Étudiants# Lauréats de la formation professionnelle# Chômeurs Individus exerçant dans le secteur informel";
        public const string AnswerFAQ1_5 = "# Être marocain ou étranger en situation régulière ;# Exercer individuellement une activité éligible ;# Ne pas dépasser le CA autorisé ;# L’exercice des activités doit se faire dans le respect de la règlementation en vigueur.";
        public const string AnswerFAQ1_6 = "Les ressortissants étrangers sont éligibles au statut au même titre que les citoyens marocains, à condition d’être légalement installé avec un titre de séjour valable et d’avoir un domicile fiscal au Maroc (article 23 du code général des impôts).";
        public const string AnswerFAQ1_7 = "La liste des activités pouvant être exercées dans le cadre du statut de l’auto-entrepreneur est fixé par le décret n° 2-15-303 et consultable sur le site officiel du statut de l’auto-entrepreneur : http://ae.gov.ma/ Au moment de son inscription, le futur auto-entrepreneur peut vérifier son éligibilité sur la plateforme du Registre Nationale de l’Auto-entrepreneur : http://rn.ae.gov.ma/";
        public const string AnswerFAQ1_8 = "Le statut de l’auto-entrepreneur est un nouveau cadre juridique adapté à toute personne travaillant à titre individuel, exerçant une activité éligible (décret N° 2-15-303 du 30/12/15 publié au BO n°6432 du 21/01/16) et réalisant un CA ne dépassant pas les plafonds fixés par la loi 114-13.";
        public const string AnswerFAQ1_9 = "Selon l’article 15 du statut général de la fonction publique : « il est interdit à tout fonctionnaire d’exercer, à titre professionnel, une activité à but lucrative privé ou relevant du secteur privé, de quelque nature que ce soit, sous peine de poursuite disciplinaire… »";

        public const string AnswerFAQ2_1 = "Les entrepreneurs exerçant déjà une activité soumise à la taxe professionnelle en tant que personne morale ou physique ne sont pas éligibles au statut de l’auto-entrepreneur sauf pour ceux qui ont procédé préalablement aux démarches de cessation de ladite activité.";
    }
}
