// Stand-in for the SimpleJSON library's node type: Parse hands the text on to System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonNode node;

        private JSONNode(JsonNode node) { this.node = node; }

        public static JSONNode Parse(string aJSON) => new JSONNode(JsonNode.Parse(aJSON));

        public override string ToString() => node.ToJsonString();
    }
}
