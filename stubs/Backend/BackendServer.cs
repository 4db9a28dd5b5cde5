// Stand-in for the carrier's servers (common data, tariffs, tracking, history and complaints):
// every answer is computed from the request and data.json; history lives in memory and complaints
// are printed to the log.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend;

/// <summary>
/// Builds a minimal web app whose routes answer from tables read once from data.json; each handler
/// works on a deep copy of the table it reads, so sorting or stamping a reply never changes the
/// loaded data. Tariff bands match when the weight is above the lower bound and at or below the
/// upper one, so 2 falls in a band 1–2, not 2–3. History entries share one dictionary, keyed by
/// code regardless of case and guarded by a lock; adding a code again replaces its entry.
/// </summary>
public static class BackendServer
{
    private const string WcfWrapper = "<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/\">{0}</string>";
    private const string DateFormat = "dd/MM/yyyy HH:mm";

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!.AsObject();
        var history = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        var gate = new object();

        JsonArray Table(string name) => data[name]!.DeepClone().AsArray();
        IResult Json(JsonNode? node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");
        JsonObject Reply(string listName, JsonArray list) =>
            new() { ["response"] = 1, ["errorMsg"] = "", [listName] = list };
        IResult Wcf(JsonNode node) => Results.Text(string.Format(WcfWrapper, node.ToJsonString()), "application/xml");
        JsonObject? Parcel(string code) =>
            Table("colis").Select(c => c!.AsObject()).FirstOrDefault(c => string.Equals((string?)c["code"], code, StringComparison.OrdinalIgnoreCase));

        app.MapGet("/api/common/GetAgences", () => Json(Table("agences")));
        app.MapGet("/api/common/GetVilles", () => Json(Reply("Villes", Table("villes"))));
        app.MapGet("/api/common/GetPays", () => Json(Reply("Pays", Table("pays"))));
        app.MapGet("/api/common/GetServiceEmballages", () => Json(Table("serviceEmballages")));

        app.MapGet("/api/tarif/gettarif_national/{poids}", (string poids) =>
        {
            var weight = ParseWeight(poids);
            return Json(Table("tarifsNationaux").FirstOrDefault(t =>
                (decimal)t!["min_tranche_tarif"]! < weight && weight <= (decimal)t["max_tranche_tarif"]!));
        });

        app.MapGet("/api/tarif/gettarif_international/{poids}/{idPays:int}", (string poids, int idPays) =>
        {
            var weight = ParseWeight(poids);
            return Json(new JsonArray(Table("tarifsInternationaux")
                .Where(t => (int)t!["id_destination_pays"]! == idPays
                    && (decimal)t["borne_inferieur"]! < weight && weight <= (decimal)t["borne_superieur"]!)
                .Select(t => t!.DeepClone()).ToArray()));
        });

        app.MapGet("/ServicesAmanati/ProxyForAmanati.svc/getTrackingPrincipalSMI/{code}", (string code) =>
        {
            var parcel = Parcel(code);
            if (parcel == null)
                return Wcf(Reply("lstsmi", new JsonArray(new JsonObject
                {
                    ["code_bordereau"] = code,
                    ["etat"] = "Infos.Indisponibles",
                    ["date_etat"] = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture)
                })));
            var events = parcel["events"]!.AsArray()
                .Select(e => e!.DeepClone().AsObject())
                .OrderByDescending(e => DateTime.ParseExact((string)e["date_etat"]!, DateFormat, CultureInfo.InvariantCulture))
                .ToArray();
            foreach (var e in events)
                e["code_bordereau"] = (string?)parcel["code"];
            return Wcf(Reply("lstsmi", new JsonArray(events)));
        });

        app.MapGet("/ServicesAmanati/ProxyForAmanati.svc/getTrackingPrincipalSngleSMI/{code}", (string code) =>
        {
            var parcel = Parcel(code);
            var detail = parcel?["detail"]!.DeepClone().AsObject() ?? new JsonObject();
            detail["code_bordereau"] = (string?)parcel?["code"] ?? code;
            return Wcf(Reply("lstsmi", new JsonArray(detail)));
        });

        app.MapPost("/api/historique/add", async (HttpRequest request) =>
        {
            var entry = (await JsonNode.ParseAsync(request.Body))!.AsObject();
            entry["DateRecherche"] = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
            lock (gate)
                history[(string)entry["Code"]!] = entry;
            return Json(entry);
        });

        app.MapPost("/api/historique/get", async (HttpRequest request) =>
        {
            var codes = (await JsonNode.ParseAsync(request.Body))?.AsArray().Select(c => (string)c!) ?? [];
            lock (gate)
                return Json(new JsonArray(codes.Where(history.ContainsKey).Select(c => history[c].DeepClone()).ToArray()));
        });

        app.MapPost("/api/historique/delete", async (HttpRequest request) =>
        {
            var code = (string?)(await JsonNode.ParseAsync(request.Body))?["Code"];
            lock (gate)
                return Json(code != null && history.Remove(code));
        });

        app.MapPost("/api/common/sendreclamation", async (HttpRequest request) =>
        {
            var complaint = (await JsonNode.ParseAsync(request.Body))?.AsObject();
            var complete = complaint != null && new[] { "nom", "prenom", "telephone" }
                .All(field => complaint[field] is JsonValue value && !string.IsNullOrWhiteSpace(value.ToString()));
            if (complete)
                Console.WriteLine($"Réclamation reçue : {complaint!.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })}");
            return Json(complete);
        });

        return app;
    }

    /// <summary>Reads a weight written with a dot; any other form fails the request.</summary>
    private static decimal ParseWeight(string text) =>
        decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
}
