/*
 * Builds the POST request for the matchmaking parameters and sends it through the registered
 * ServerManager. The answer is parsed into a list of steps, each holding a timeout and keyed
 * values with min and max bounds, and that list is handed to onSuccess. onFailure is passed on to
 * ServerManager unchanged.
 */
using System;
using System.Collections.Generic;
using KitchenParadise.Foundation.Base.Server;
using Network;
using NiceJson;

namespace KitchenParadise.Foundation.Unity.Network.SendData {
    /// <summary>
    /// Builds the backend requests and turns their answers into game data.
    /// </summary>
    public class NetworkHttpObject {
        /// <summary>
        /// Asks the backend for the matchmaking steps that fit the selected premium ingredients and
        /// power-ups.
        /// </summary>
        public void SendMatchMakingParametersRequest(int[] premiumIngredients, int[] powerUps, Action<MatchMakingParametersEventData> onSuccess, Action onFailure) {
            var request = new HTTPRequest();
            request.url = "matchmaking/parameters";
            request.requestType = HTTPRequestType.POST;
            // Both arrays must be non-null, because string.Join throws on null. For example, [1,2]
            // and an empty array give {"premiumIngredients":[1,2],"powerUps":[]}.
            request.body = "{\"premiumIngredients\":[" + string.Join(",", premiumIngredients) + "],\"powerUps\":[" + string.Join(",", powerUps) + "]}";
            ServiceLocator.Find<ServerManager>().SendHttpRequest(request, data => {
                var eventData = new MatchMakingParametersEventData();
                // Steps keep the order the answer lists them in, which is the order
                // MatchMakingHelper tries them.
                foreach (JsonNode step in data["steps"]) {
                    var stepData = new MatchMakingParamtersData();
                    stepData.SetTimeout(step["timeout"]);
                    foreach (JsonNode parameter in step["parameters"]) {
                        stepData.AddParameter(parameter["key"].ToString(), parameter["value"], parameter["min"], parameter["max"]);
                    }
                    eventData.steps.Add(stepData);
                }
                onSuccess(eventData);
            }, onFailure);
        }
    }

    public class MatchMakingParametersEventData {
        public List<MatchMakingParamtersData> steps = new List<MatchMakingParamtersData>();
    }
}
