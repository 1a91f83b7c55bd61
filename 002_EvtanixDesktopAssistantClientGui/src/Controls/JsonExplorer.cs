/*
 * Renders the Json property as a TreeView: each change of Json clears the tree and rebuilds it
 * through CreateNodes, which recurses into objects and arrays. Null or empty Json leaves the tree
 * empty.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;

/// <summary>
/// Shows a JSON text as a tree: one node per property or array item, with the value on leaves.
/// Text that is not JSON is shown as a single node.
/// </summary>
public sealed partial class JsonExplorer : UserControl
{
    private readonly TreeView _tree = new() { SelectionMode = TreeViewSelectionMode.None };

    public JsonExplorer()
    {
        Content = _tree;
    }

    public string Json
    {
        get => (string)GetValue(JsonProperty);
        set => SetValue(JsonProperty, value);
    }

    public static readonly DependencyProperty JsonProperty =
        DependencyProperty.Register(nameof(Json), typeof(string), typeof(JsonExplorer), new PropertyMetadata(null, (d, e) => ((JsonExplorer)d).Refresh()));

    private void Refresh()
    {
        _tree.RootNodes.Clear();
        if (string.IsNullOrEmpty(Json))
        {
            return;
        }
        try
        {
            // JToken.Parse runs before any node is added, so unparsable text reaches the catch
            // with the tree still empty.
            foreach (var node in CreateNodes(JToken.Parse(Json)))
            {
                _tree.RootNodes.Add(node);
            }
        }
        catch (Newtonsoft.Json.JsonException)
        {
            _tree.RootNodes.Add(new TreeViewNode { Content = Json });
        }
    }

    private static IEnumerable<TreeViewNode> CreateNodes(JToken token)
    {
        // Properties are named by their key and array items by their index, as "[0]", "[1]"; a
        // scalar root becomes one pair whose name is its own text and whose value is null.
        IEnumerable<(string Name, JToken Value)> children = token switch
        {
            JObject o => o.Properties().Select(p => (p.Name, p.Value)),
            JArray a => a.Select((v, i) => ($"[{i}]", v)),
            _ => new[] { (token.ToString(), (JToken)null!) }
        };
        foreach (var (name, value) in children)
        {
            // Containers show only their name, with their children below; leaves show "name:
            // value", so {"a":1} gives the node "a: 1".
            TreeViewNode node = new() { Content = value is JContainer || value == null ? name : name + ": " + value };
            if (value is JContainer)
            {
                foreach (var child in CreateNodes(value))
                {
                    node.Children.Add(child);
                }
            }
            yield return node;
        }
    }
}
