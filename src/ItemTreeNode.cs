/*
 * Builds a tree of material requirements starting from one item. Constructing a node with _isRoot
 * true expands it recursively. Each Rune item gets one child per entry in its rune cost-material
 * list, while other item types stay leaves. Every child records its parent, its depth (Level) and
 * its position among siblings (Index), and GetTreeNode searches the tree for an item id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具树结点
/// </summary>
public class ItemTreeNode
{
    public ItemTreeNode Parent;
    private int __Level;
    private int __Index;
    public RefUniformItem UniformItem;
    public List<ItemTreeNode> Children;
    /// <summary>
    /// Non-root nodes only load their reference data; BuildTree sets their links and expands them.
    /// </summary>
    public ItemTreeNode(int _id,bool _isRoot=false)
    {
        Children = new List<ItemTreeNode>();
        UniformItem = RefUniformItem.GetRefdata(_id);
        if (_isRoot)
        {
            __Level = 0;
            __Index = 0;
            BuildTree(this);
        }
    }
    public int Level
    {
        get
        {
            return __Level;
        }

        private set
        {
            __Level = value;
        }
    }
    public int Index
    {
        get
        {
            return __Index;
        }

        private set
        {
            __Index = value;
        }
    }

    public void BuildTree(ItemTreeNode _parent)
    {
        RefUniformItem item = _parent.UniformItem;
        // Only runes have children, so any other item type ends a branch.
        if (item.ItemType == ItemType.Rune)
        {
            RefRune runeRef = RefRune.GetRefData(item.ItemID);
            for (int i = 0; i < runeRef.CostMaterialList.Count; i++)
            {
                // A material listed twice becomes two separate nodes with different Index values.
                ItemTreeNode node = new ItemTreeNode(runeRef.CostMaterialList[i],false);
                node.Parent = _parent;
                node.Level = _parent.Level + 1;
                node.Index = i;
                _parent.Children.Add(node);
                BuildTree(node);
            }
        }
    }

    /// <summary>
    /// Depth-first, preorder search: returns the first node whose item id matches, checking this
    /// node before its children, and null when none matches.
    /// </summary>
    public ItemTreeNode GetTreeNode(int _id)
    {
        if (this.UniformItem.ItemID == _id)
        {
            return this;
        }
        ItemTreeNode node=null;
        for (int i = 0; i < Children.Count; i++)
        {
            node = Children[i].GetTreeNode(_id);
            if (node!=null)
            {
                return node;
            }
        }
        return null;
    }
}
