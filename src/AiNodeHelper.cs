using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads AI trees from text. Each line is a node: its class name, then an optional tag in angle
/// brackets and any number of field=value pairs; the lines indented under a node are its
/// children, added in order with their tags (on a branch, a tag holding "false" or "fail" puts an
/// action on the failed side). Lines starting with '#' are comments. For example:
///   AIAction_Controller
///       AICondition_Alive
///       AIAction_BranchNode <true> NodeName=branchCheckEnemy
///           AICondition_TargetDistance Cnd_Value=32 Cnd_Type=LessOrEquals
///           AIAction_ComboAttack <true>
///           AIAction_MoveToTarget <false>
/// </summary>
public static class AiNodeHelper
{
    public static AIAction_Controller LoadFromFile(string _filePath)
    {
        return Parse(File.ReadAllText(_filePath), _filePath) as AIAction_Controller;
    }

    /// <summary>
    /// The tree in the text asset AI/_name under Resources, or null when there is none.
    /// </summary>
    public static BaseActorAINode LoadFromPrefab(string _name)
    {
        TextAsset asset = Resources.Load<TextAsset>("AI/" + _name);
        return asset != null ? Parse(asset.text, _name) : null;
    }

    private static BaseActorAINode Parse(string _text, string _source)
    {
        BaseActorAINode root = null;
        List<KeyValuePair<int, BaseActorAINode>> stack = new List<KeyValuePair<int, BaseActorAINode>>();
        string[] lines = _text.Split('\n');
        for (int l = 0; l < lines.Length; l++)
        {
            string line = lines[l].TrimEnd('\r');
            string body = line.Trim();
            if (body.Length == 0 || body.StartsWith("#"))
            {
                continue;
            }
            int indent = line.Length - line.TrimStart().Length;
            string tag;
            BaseActorAINode node = CreateNode(body, out tag, _source, l + 1);
            while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
            {
                stack.RemoveAt(stack.Count - 1);
            }
            if (stack.Count == 0)
            {
                if (root != null)
                {
                    throw new InvalidDataException(string.Format("{0}({1}): a second root", _source, l + 1));
                }
                root = node;
            }
            else
            {
                IHasChildNode parent = stack[stack.Count - 1].Value as IHasChildNode;
                if (parent == null || !parent.AddChildNode(node, tag))
                {
                    throw new InvalidDataException(string.Format("{0}({1}): {2} cannot hold this child", _source, l + 1, stack[stack.Count - 1].Value.GetType().Name));
                }
            }
            stack.Add(new KeyValuePair<int, BaseActorAINode>(indent, node));
        }
        return root;
    }

    private static BaseActorAINode CreateNode(string _body, out string _tag, string _source, int _line)
    {
        string[] parts = _body.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        Type type = typeof(BaseActorAINode).Assembly.GetType(parts[0]);
        if (type == null || !typeof(BaseActorAINode).IsAssignableFrom(type) || type.IsAbstract)
        {
            throw new InvalidDataException(string.Format("{0}({1}): no AI node named {2}", _source, _line, parts[0]));
        }
        BaseActorAINode node = (BaseActorAINode)Activator.CreateInstance(type);
        _tag = string.Empty;
        for (int i = 1; i < parts.Length; i++)
        {
            if (parts[i].StartsWith("<"))
            {
                _tag = parts[i];
                continue;
            }
            int eq = parts[i].IndexOf('=');
            FieldInfo field = eq > 0 ? type.GetField(parts[i].Substring(0, eq), BindingFlags.Public | BindingFlags.Instance) : null;
            if (field == null)
            {
                throw new InvalidDataException(string.Format("{0}({1}): {2} has no field for {3}", _source, _line, parts[0], parts[i]));
            }
            string raw = parts[i].Substring(eq + 1);
            object value = field.FieldType.IsEnum ? Enum.Parse(field.FieldType, raw) : Convert.ChangeType(raw, field.FieldType, CultureInfo.InvariantCulture);
            field.SetValue(node, value);
        }
        return node;
    }
}
