/*
 * Handles user interaction for the tree: selection changes, keyboard shortcuts, label editing,
 * drag and drop, copy, cut, paste and delete, each reported through the events declared here. Most
 * operations go through an On* method that raises an event handlers can cancel; then, when not
 * cancelled and DataContext is null, the control changes Items itself. Copy, cut and drag store
 * nodes in copiedNodes. Paste or drop then raises one NodeMoving per node with a shared Guid, and
 * OnNodeMoving turns each into a move or a new item. An open label edit, tracked in editedNode,
 * blocks copy, cut and move, and the next selection change finishes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Talrelor.UI
{
    public partial class ElvaVo
    {
        /// <summary>
        /// NodeCollapsing, NodeCollapsed, NodeExpanding and NodeExpanded are raised through
        /// internal On* methods, so only code in this assembly can trigger them.
        /// </summary>
        [Category("Contoso")]
        [Description("Occurs when a node is about to be collapsed.")]
        public event NodeHandler NodeCollapsing;

        [Category("Contoso")]
        [Description("Occurs when a node is collapsed.")]
        public event NodeHandler NodeCollapsed;

        [Category("Contoso")]
        [Description("Occurs when a node has been copied.")]
        public event NodeHandler NodeCopied;

        /// <summary>
        /// copiedNodes is already set before these handlers run; setting Cancel only suppresses
        /// NodeCopied.
        /// </summary>
        [Category("Contoso")]
        [Description("Occurs when a node is about to be copied.")]
        public event NodeCopyingHandler NodeCopying;

        [Category("Contoso")]
        [Description("Occurs when a node has been cut.")]
        public event NodeHandler NodeCut;

        /// <summary>
        /// Uses the copy argument type; whether the nodes are really removed is decided by the
        /// NodeDeleting event that follows.
        /// </summary>
        [Category("Contoso")]
        [Description("Occurs when a node is about to be cut.")]
        public event NodeCopyingHandler NodeCutting;

        /// <summary>
        /// Its handlers decide whether Delete runs, for both the Delete key and Cut. With no
        /// handler attached, OnNodeDeleting and OnNodeCutting remove nothing.
        /// </summary>
        [Category("Contoso")]
        [Description("Occurs when a node is about to be deleted.")]
        public event NodeDeletingHandler NodeDeleting;

        [Category("Contoso")]
        [Description("Occurs when a node has been deleted.")]
        public event NodeHandler NodeDeleted;

        [Category("Contoso")]
        [Description("Occurs when a node is deselected.")]
        public event NodeHandler NodeDeselected;

        [Category("Contoso")]
        [Description("Occurs when a node is double mouse clicked.")]
        public event NodeClickedHandler NodeDoubleClicked;

        [Category("Contoso")]
        [Description("Occurs when data is dragged into the ElvaVo area.")]
        public event NodeDragEnterHandler NodeDragEnter;

        [Category("Contoso")]
        [Description("Occurs when data is dragged over a node in the ElvaVo.")]
        public event NodeDragDropHandler NodeDragOver;

        [Category("Contoso")]
        [Description("Occurs when data is dropped onto a node in the ElvaVo.")]
        public event NodeDragDropHandler NodeDragDrop;

        [Category("Contoso")]
        [Description("Occurs when a node is collapsed.")]
        public event NodeHandler NodeExpanded;

        [Category("Contoso")]
        [Description("Occurs when a node is about to be collapsed.")]
        public event NodeHandler NodeExpanding;

        [Category("Contoso")]
        [Description("Occurs when a node is about to be re-labeled.")]
        public event NodeLabelEditingHandler NodeLabelEditing;

        [Category("Contoso")]
        [Description("Occurs when a node has been moved.")]
        public event NodeHandler NodeMoved;

        /// <summary>
        /// Raised once per node on drop or paste. Handlers may set Cancel, turn off ModifyNodes, or
        /// change Moving and ProposedName before OnNodeMoving acts on them.
        /// </summary>
        [Category("Contoso")]
        [Description("Occurs when a node is about to be moved.")]
        public event NodeMovingHandler NodeMoving;

        protected virtual void OnNodeDeselected(NodeArgs e)
        {
            if (NodeDeselected != null) NodeDeselected(this, e);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);

            // A pending label edit is committed before any selection logic, so clicking another
            // item ends editing; AfterLabelEdit runs only if the item reports Edited.
            if (this.editedNode != null)
            {
                ElvaVoItem item = GetElvaVoItem(this.editedNode);
                if (item.Edited == true) AfterLabelEdit(this.editedNode);
            }

            object selected = e.NewValue;

            if (this.SelectedItem == null || selected == null) return;



            if (multiSelect == true)
            {
                //Check for Ctrl key
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    // Ctrl toggles: a node already in selectedNodes is deselected, otherwise the
                    // current SelectedItem is added to the set.
                    if (selectedNodes.Contains(selected) == true)
                        DeselectNode(selected);
                    else
                        SelectNode(this.SelectedItem);
                }
                //Check for Shift key
                else if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == ModifierKeys.Shift)
                {
                    if (selected != this.SelectedItem)
                        this.DeselectAllNodes();
                }
                else
                {
                    // A plain click clears the multi-select set, selects the clicked node and
                    // makes it the anchor for a later Shift-click.
                    if (this.selectedNodes.Count > 0)
                        this.DeselectAllNodes(this.Items);

                    SelectNode(selected);

                    this.anchorNode = selected;
                }

                
                // With Shift alone and an anchor set, the two nodes' top Y values order the range,
                // so anchor and target can be clicked in either order. Example: anchor at Y 40 and
                // target at Y 10 select from the target down to the anchor.
                if (this.anchorNode != null &&
                    ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == ModifierKeys.Shift))
                {
                    ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.anchorNode);
                    Rect rect1 = thisElvaVoItem.BoundingRectangle;

                    ElvaVoItem thisElvaVoItem2 = GetElvaVoItem(selected);
                    Rect rect2 = thisElvaVoItem2.BoundingRectangle;

                    if(rect1.Y < rect2.Y)
                        this.SelectRange(thisElvaVoItem,thisElvaVoItem2);
                    else
                        this.SelectRange(thisElvaVoItem2,thisElvaVoItem);

                    // Clearing the anchor means another Shift-click needs a new plain click first.
                    this.anchorNode = null;
                }
                

            }   // End if (this.multiSelect == true)
            else
            {                
                // Single-select mode restores the old item's brushes, then highlights the new one.
                if (e.OldValue != null) DeselectNode(e.OldValue);

                SelectNode(this.SelectedItem);
            }
        }

        /// <summary>
        /// Selects every visible node whose top edge lies between the two nodes' top edges,
        /// inclusive, after dropping selected nodes outside that band.
        /// </summary>
        private void SelectRange(ElvaVoItem topNode, ElvaVoItem bottomNode)
        {
            Rect rec1 = topNode.BoundingRectangle;
            Rect rec2 = bottomNode.BoundingRectangle;

            double topNodeY = rec1.Y;
            double bottomNodeY = rec2.Y;

            // DeselectNode removes entries from selectedNodes while this loop indexes it, so the
            // loop steps back to check the entry that slides into position i.
            for (int i = 0; i < this.selectedNodes.Count; ++i)
            {
                object thisNode = this.selectedNodes[i];
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(thisNode);
                Rect rec3 = thisElvaVoItem.BoundingRectangle;

                if (rec3.Y < topNodeY || rec3.Y > bottomNodeY)
                {
                    this.DeselectNode(thisNode);
                    i--;
                }

            }

            SelectRange(this.Items, topNodeY, bottomNodeY);

        }

        /// <summary>
        /// Walks nodes in tree order, descending only into expanded branches. Returns false at the
        /// first node below bottomY so the outer levels stop too; this relies on Y growing in
        /// display order. Example: a band of 20 to 60 with nodes at Y 0, 20, 40 and 80 selects the
        /// nodes at 20 and 40 and stops at 80.
        /// </summary>
        private bool SelectRange(ItemCollection nodes, double topY, double bottomY)
        {
            foreach (object node in nodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
                Rect rec1 = thisElvaVoItem.BoundingRectangle;

                double y = rec1.Y;

                if (y >= topY && y <= bottomY)
                {
                    if (this.selectedNodes.Contains(node) == false)
                        SelectNode(node);
                }
                else if (y > bottomY)
                {
                    return false;
                }
                if (thisElvaVoItem.Items.Count > 0 && thisElvaVoItem.IsExpanded == true)
                {
                    if (SelectRange(thisElvaVoItem.Items, topY, bottomY) == false)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Throws unless AllowLabelEdit is on. Highlights the node, then starts the edit, which
        /// ends in AfterLabelEdit on the next selection change.
        /// </summary>
        public void BeginEditNode(object node)
        {
            if (this.AllowLabelEdit == false)
                throw new InvalidOperationException("ElvaVo is not in a modifiable state");
            this.SelectNode(node);
            BeginEditInternal(node);
        }

        /// <summary>
        /// editedNode is set before BeginEdit, so copy, cut and move are refused from the moment
        /// editing starts.
        /// </summary>
        private void BeginEditInternal(object node)
        {
            this.editedNode = node;

            ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
            thisElvaVoItem.BeginEdit();
        }

        /// <summary>
        /// With AllowDuplicate on, the label is returned as is. Otherwise CompareLabels runs on
        /// each child of the parent to find a taken number, and the next number is appended: "label
        /// (n)" for new items, "Copy (n) of label" for copies. Example for a new item: siblings
        /// "Doc" then "Doc (2)" give index 0, then 2, so "Doc (3)" is returned. With no match index
        /// stays -1 and the label is returned unchanged.
        /// </summary>
        public string GenerateUniqueLabel(object parent, string label, bool newItem)
        {
            if (this.allowDuplicate)
                return label;

            Int32 index = -1;

            ElvaVoItem parentNode = GetElvaVoItem(parent);      
            foreach (object childNode in parentNode.Items)
            {
                ElvaVoItem childElvaVoItem = GetElvaVoItem(childNode);
                CompareLabels(childElvaVoItem.Text, label, ref index);

                // When copying, a sibling already named "Copy (index+1) of label" bumps index once
                // more. Example: siblings "Doc" then "Copy (1) of Doc" give index 0, then 1, and
                // "Copy (2) of Doc" is returned.
                if (newItem == false && index >= 0)
                {
                    string text = "Copy (" + (index + 1) + ") of " + label;
                    if (text == childElvaVoItem.Text)
                        index = index + 1;
                }

            }

            string labelAdjusted = "";
            if (newItem == true)
            {
                labelAdjusted = (index >= 0) ? label + " (" + (index + 1) + ")" : label;
            }
            else
            {
                labelAdjusted = (index >= 0) ? "Copy (" + (index + 1) + ") of " + label : label;
            }

            return labelAdjusted;
        }
        /// <summary>
        /// An exact match adds one to index. A "label (n)" sibling sets index to n, replacing any
        /// earlier value, so the result depends on sibling order. Example: starting at -1, "Doc"
        /// makes it 0, then "Doc (5)" makes it 5.
        /// </summary>
        private void CompareLabels(string nodeText, string label, ref Int32 index)
        {

            if (nodeText.Equals(label))
            {
                index = index+1;
            }
            else
            {
                Match match = ElvaVo.SequencePattern.Match(nodeText);
                if (match.Groups[3].Success && match.Groups[1].Value.Equals(label))
                    index = Int32.Parse(match.Groups[3].Value);
            }
        }

        /// <summary>
        /// An empty label, or (with AllowDuplicate off) a label equal to a sibling's, is reverted
        /// to OriginalText with a beep, and the edit ends without raising NodeLabelEditing.
        /// Otherwise handlers may cancel the edit or see the new text before it is applied.
        /// </summary>
        private void AfterLabelEdit(object node)
        {
            ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);     

            if (thisElvaVoItem != null)
            {
                if (thisElvaVoItem.Text == "") // Don't allow empty labels
                {
                    thisElvaVoItem.Text = thisElvaVoItem.OriginalText;
                    Console.Beep();
                    thisElvaVoItem.EndEdit();
                    this.editedNode = null;
                    return;
                }

                if (this.allowDuplicate == false && thisElvaVoItem.Parent != null)
                {
                    // Siblings come from the parent container's Items, or, for a top-level node
                    // whose Parent maps to no container, from the tree's own Items.
                    ItemCollection parentNodes = null;
                    ElvaVoItem parentElvaVoItem = GetElvaVoItem(thisElvaVoItem.Parent);
                    if (parentElvaVoItem == null)
                        parentNodes = this.Items;
                    else
                        parentNodes = parentElvaVoItem.Items;

                    foreach (object siblingNode in parentNodes)
                    {
                        ElvaVoItem siblingElvaVoItem = GetElvaVoItem(siblingNode);
                        if (siblingNode != node && siblingElvaVoItem.Text == thisElvaVoItem.Text)
                        {
                            thisElvaVoItem.Text = thisElvaVoItem.OriginalText; // Revert back to original text
                            Console.Beep();
                            thisElvaVoItem.EndEdit();
                            this.editedNode = null;
                            return;
                        }
                    }
                }
            }

            NodeLabelEditingArgs nodeLabelEditingEventArgs = new NodeLabelEditingArgs(thisElvaVoItem.Text, node);
            OnNodeLabelEditing(nodeLabelEditingEventArgs);

            // When not cancelled and Label is non-null, text and tooltip are set and the edit
            // ends. When cancelled, the node is reselected, and neither EndEdit is called nor
            // editedNode cleared.
            if (nodeLabelEditingEventArgs.Cancel == false)
            {
                if (nodeLabelEditingEventArgs.Node != null && nodeLabelEditingEventArgs.Label != null)
                {
                    thisElvaVoItem.Text = nodeLabelEditingEventArgs.Label;
                    thisElvaVoItem.ToolTip = nodeLabelEditingEventArgs.Label;
                    thisElvaVoItem.EndEdit();
                    this.editedNode = null;
                    return;
                }
            }
            else
            {
                this.SelectNode(nodeLabelEditingEventArgs.Node);
            }
        }

        /// <summary>
        /// Starts a label edit on the selected item when allowed, then raises NodeDoubleClicked for
        /// SelectedItem, which is the item the first click selected.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {

            ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.SelectedItem);
            if (thisElvaVoItem != null && this.AllowLabelEdit == true)
            {
                this.BeginEditInternal(this.SelectedItem);
            }

            base.OnMouseDoubleClick(e);

            if (this.SelectedItem != null)
            {
                NodeClickedArgs nodeClickedEventArgs = new NodeClickedArgs(e, this.SelectedItem);
                OnNodeDoubleClicked(nodeClickedEventArgs);
            }
        }

        protected virtual void OnNodeDoubleClicked(NodeClickedArgs e)
        {
            if (NodeDoubleClicked != null) NodeDoubleClicked(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {

            // A drag starts only when moving is allowed, the left button is down, no drag is
            // running, and the pointer is over the selected item while it is not being edited.
            if (allowMoving == true && e.LeftButton == MouseButtonState.Pressed && this.dragging == false)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.SelectedItem);

                if (thisElvaVoItem != null && thisElvaVoItem.IsMouseOver && thisElvaVoItem.Edited == false)
                {
                    // If that item is not counted as selected, the selection is reset to it alone,
                    // so the drag carries just that node.
                    if (this.IsNodeSelected(thisElvaVoItem) == false)
                    {
                        this.DeselectAllNodes();
                        this.SelectNode(thisElvaVoItem);
                    }

                    // The selection snapshot is both the drag payload and what OnDrop reads back
                    // from the data object.
                    this.copiedNodes = this.SelectedNodes;

                    // dropNode is cleared here. OnDragOver resolves it from the pointer while the
                    // drag runs.
                    this.dropNode = null;

                    this.dragging = true;

                    // DoDragDrop blocks until the drop finishes. The dragging flag stops
                    // OnMouseMove from starting a second drag meanwhile, and is reset when the
                    // drag ends, wherever it ends.
                    DragDrop.DoDragDrop(this, this.copiedNodes, DragDropEffects.All);
                    this.dragging = false;

                }

            } // End if (this.AllowMoving...)
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // Cleared first, so a rejected or foreign drop leaves nothing to paste.
            this.copiedNodes = null;

            object nodes = e.Data.GetData(new NodeCollection().GetType());

            if (this.dragging == true && nodes is NodeCollection)
            {
                this.copiedNodes = (NodeCollection)nodes;
            }

            // Reset before the base call; OnMouseMove resets it again once DoDragDrop returns.
            this.dragging = false;

            base.OnDrop(e);

            if (this.copiedNodes != null && this.AllowDrop == true)
            {
                if (this.allowCopy == true || this.allowMoving == true)
                {
                    System.Windows.Point p = e.GetPosition(this);

                    // The target is taken again from the drop point rather than from the last
                    // drag-over position.
                    this.dropNode = GetNodeAt(p);
                    if (this.dropNode == null)
                        return;     // Not dropping node on a valid tree view item

                    Boolean duplicateFound = false;
                    // duplicateFound comes from OkToDropNodes and is passed unchanged into every
                    // NodeMoving of this drop.
                    if (this.OkToDropNodes(out duplicateFound) == true)
                    {
                        NodeDragDropArgs nodeDragDropEventArgs = new NodeDragDropArgs(e, this.copiedNodes, this.dropNode);

                        if (NodeDragDrop != null)
                            NodeDragDrop(this, nodeDragDropEventArgs);

                        if (nodeDragDropEventArgs.Cancel == false)
                        {
                            // Setup a unique Guid
                            // One Guid is shared by every NodeMoving raised for this drop, so
                            // handlers can group the moves of one gesture.
                            System.Guid id = System.Guid.NewGuid();

                            foreach (object copiedNode in this.copiedNodes)
                            {
                                ElvaVoItem thisElvaVoItem = GetElvaVoItem(copiedNode);
                                string proposedText = thisElvaVoItem.Text;
                                if (this.allowDuplicate == false)
                                {
                                    ElvaVoItem destinationParentTreeViewItem = GetElvaVoItem(nodeDragDropEventArgs.DestinationParentNode);
                                    // A new name is proposed only when the node is already a
                                    // direct child of the destination.
                                    if (destinationParentTreeViewItem.Items.Contains(copiedNode))
                                    {
                                        proposedText = this.GenerateUniqueLabel(nodeDragDropEventArgs.DestinationParentNode, thisElvaVoItem.Text, false);
                                    }
                                }

                                // Moving is true here, so OnNodeMoving relocates the node unless a
                                // handler changes it.
                                NodeMovingArgs nodeMovingEventArgs = new NodeMovingArgs(nodeDragDropEventArgs.DragEventArgs, copiedNode,
                                    nodeDragDropEventArgs.DestinationParentNode, duplicateFound, id, proposedText, true);
                                OnNodeMoving(nodeMovingEventArgs);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item in pre-order whose Dropped flag is set, clearing that flag, or
        /// null when none is set.
        /// </summary>
        private object GetDroppedNode()
        {
            return GetDroppedNode(this.Items);
        }

        private object GetDroppedNode(ItemCollection items)
        {
            object node = null;
            foreach (object childNode in items)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(childNode);
                if (thisElvaVoItem.Dropped == true)
                {
                    thisElvaVoItem.Dropped = false;
                    node = childNode;
                    return node;
                }
                node = GetDroppedNode(thisElvaVoItem.Items);
                if (node != null)
                    return node;
            }
            return node;
        }


        /// <summary>
        /// Refuses the whole drop as soon as any dragged node would land on itself or on its
        /// current parent. With duplicates disallowed, duplicateFound reports whether the target
        /// already holds a dragged node or a dragged node holds the target.
        /// </summary>
        private bool OkToDropNodes(out bool duplicateFound)
        {
            bool drop = true;
            duplicateFound = false;

            if (this.dropNode == null)
                return false;   // Not dropping node on a valid tree view item

            foreach (object sourceNode in this.copiedNodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(sourceNode);
                if (this.dropNode.Equals(thisElvaVoItem.Parent) || this.dropNode.Equals(sourceNode))
                {
                    drop = false;
                    break;
                }

                ElvaVoItem dropNodeElvaVoItem = GetElvaVoItem(this.dropNode);

                if (this.allowDuplicate == false)
                {
                    if (dropNodeElvaVoItem.Items.Contains(sourceNode) || thisElvaVoItem.Items.Contains(this.dropNode))
                    {
                        duplicateFound = true;
                    }
                }
            }

            return drop;
        }

        /// <summary>
        /// Offers the Copy effect only when the base handling left the effect at None, and raises
        /// NodeDragEnter only in that case; for a drag from outside, copiedNodes may be null.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            if (this.AllowDrop == true)
            {
                if (this.allowCopy == true || this.allowMoving == true)
                {
                    if (e.Effects == DragDropEffects.None)
                    {
                        e.Effects = DragDropEffects.Copy;
                        if (NodeDragEnter != null)
                        {
                            NodeDragEnter(this, new NodeDragEnterArgs(e, this.copiedNodes));
                        }
                    }
                }

            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (this.AllowDrop == true)
            {
                if (this.allowCopy == true || this.allowMoving == true)
                {
                    // The target is the item under the pointer, as in OnDrop. Over empty space
                    // the None effect shows a no-drop cursor.
                    this.dropNode = GetNodeAt(e.GetPosition(this));
                    if (this.dropNode != null)
                    {
                        e.Effects = DragDropEffects.Copy;

                        if (NodeDragOver != null)
                        {
                            NodeDragOver(this, new NodeDragDropArgs(e, this.copiedNodes, this.dropNode));
                        }
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }
        }

        protected virtual void OnNodeMoved(NodeArgs e)
        {
            if (NodeMoved != null) NodeMoved(this, e);
        }

        /// <summary>
        /// While a label edit is open the move is cancelled before handlers see it. Otherwise
        /// handlers run first. When the move is not cancelled and there is no DataContext, the node
        /// is moved or copied, the target is selected, and NodeMoved is raised.
        /// </summary>
        protected virtual void OnNodeMoving(NodeMovingArgs e)
        {
            if (editedNode != null)
            {
                e.Cancel = true;
                return;
            }
            else if (NodeMoving != null)
            {
                NodeMoving(this, e);
            }

            ElvaVoItem thisElvaVoItem = GetElvaVoItem(e.Node);
            ElvaVoItem destinationParentElvaVoItem = GetElvaVoItem(e.DestinationParentNode);
            ElvaVoItem sourceParentElvaVoItem = GetElvaVoItem(thisElvaVoItem.Parent);
            // Only the Moving branch uses dropNode; in OnDrop it is the same item as
            // DestinationParentNode.
            ElvaVoItem dropNodeElvaVoItem = GetElvaVoItem(this.dropNode);

            if (e.Cancel == false && this.DataContext == null)
            {
                if (e.ModifyNodes == true)
                {
                    if (e.Moving == true)
                    {
                        // The node is removed from its source parent before being added to the
                        // drop target, because a WPF element can have only one logical parent.
                        // A top-level node's Parent is the tree, which maps to no item, so it
                        // is removed from the tree's own Items.
                        if (sourceParentElvaVoItem != null)
                            sourceParentElvaVoItem.Items.Remove(e.Node);
                        else
                            this.Items.Remove(e.Node);
                        // The rename applies only if the destination still contains the node after
                        // the removal above.
                        if (this.allowDuplicate == false && destinationParentElvaVoItem.Items.Contains(e.Node))
                        {
                            thisElvaVoItem.ToolTip = e.ProposedName;
                            thisElvaVoItem.Text = e.ProposedName;
                        }
                        dropNodeElvaVoItem.Items.Add(e.Node);
                    }
                    else // e.Moving == false
                    {
                        // The new item gets the source's text and image indexes and is added under
                        // the destination parent's container.
                        ElvaVoItem newElvaVoItem = new ElvaVoItem(this, thisElvaVoItem.Text, 
                            thisElvaVoItem.UnexpandedImageIndex, 
                            thisElvaVoItem.ExpandedImageIndex);
                        // Renamed when pasting into the node's own parent; this compares the
                        // destination data item with the parent's container.
                        if (this.allowDuplicate == false && e.DestinationParentNode == sourceParentElvaVoItem)
                        {
                            newElvaVoItem.ToolTip = e.ProposedName;
                            newElvaVoItem.Text = e.ProposedName;
                        }
                        destinationParentElvaVoItem.Items.Add(newElvaVoItem);
                    }
                }
                // A move selects the drop target and a copy selects the destination parent;
                // setting IsSelected can run OnSelectedItemChanged.
                if (e.Moving == true)
                {
                    dropNodeElvaVoItem.IsSelected = true;
                }
                else
                {
                    destinationParentElvaVoItem.IsSelected = true;
                }

                NodeCollection movedNodes = new NodeCollection();
                movedNodes.Add(e.Node);
                NodeArgs nodeMovedEventArgs = new NodeArgs(movedNodes);
                OnNodeMoved(nodeMovedEventArgs);
            }
        }
    
        public void Copy()
        {
            // Does nothing unless AllowCopy is on and something is selected; a fresh SelectedNodes
            // collection is built for the arguments.
            if (this.allowCopy == true)
            {
                NodeCollection nodes = SelectedNodes;
                if (nodes.Count > 0)
                {
                    OnNodeCopying(new NodeCopyingArgs(new EventArgs(), this.SelectedNodes));
                }
            }
        }

        public void Cut()
        {
            // Runs the copy steps through OnNodeCutting, which then asks NodeDeleting whether to
            // remove the nodes.
            if (this.allowCut == true)
            {
                NodeCollection nodes = SelectedNodes;
                if (nodes.Count > 0)
                {
                    OnNodeCutting(new NodeCopyingArgs(new EventArgs(), nodes));
                }
            }
        }

        public void Delete()
        {
            // Bound trees are refused, because removing from Items would bypass the bound data.
            if (this.DataContext != null)
                throw new InvalidOperationException("ElvaVo is currently using data binding and so cannot perform this operation on the bound data. The caller should perform this operation directly on the bound data.");

            NodeCollection nodes = SelectedNodes;
            while (nodes.Count > 0)
            {
                // Works through the selection snapshot front to back. Each node is removed from
                // the snapshot whether or not it is found in the tree, so the loop ends.
                object item = nodes[0];

                // Deselecting first clears the node's selectedNodes entry and restores its brushes
                // before it leaves the tree.
                DeselectNode(item);
                nodes.Remove(item);

                if (this.Delete(item, this.Items) == true)
                {
                    NodeCollection deletedNodes = new NodeCollection();
                    deletedNodes.Add(item);
                    OnNodeDeleted(new NodeArgs(deletedNodes));
                }
            }
        }

        /// <summary>
        /// Depth-first search by reference. Stops right after removing the first match, which also
        /// keeps the foreach from continuing over a collection it has just changed.
        /// </summary>
        private Boolean Delete(object itemToDelete, ItemCollection nodes)
        {
            Boolean found = false;
            foreach (object node in nodes)
            {
                if (node == itemToDelete)
                {
                    nodes.Remove(node);
                    found = true;
                    break;
                }

                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);

                if (thisElvaVoItem != null)
                {
                    found = Delete(itemToDelete, thisElvaVoItem.Items);
                    if (found == true)
                        break;
                }
            }
            return found;
        }

        public void Paste()
        {
            // Needs AllowCopy or AllowCut, a selected item and stored nodes. duplicateFound is set
            // when the selected item already holds any of the stored nodes.
            if (this.allowCopy == true || this.allowCut == true)
            {
                if (this.SelectedItem == null || this.copiedNodes == null)
                    return;
                
                Boolean duplicateFound = false;

                ElvaVoItem nodeElvaVoItem = null;
                if (this.allowDuplicate == false)
                {
                    foreach (object copiedNode in this.copiedNodes)
                    {
                        nodeElvaVoItem = GetElvaVoItem(this.SelectedItem);
                        if (nodeElvaVoItem.Items.Contains(copiedNode))
                            duplicateFound = true;
                    }
                }

                // Setup a unique Guid
                System.Guid id = System.Guid.NewGuid();

                foreach (object sourceNode in this.copiedNodes)
                {
                    ElvaVoItem thisElvaVoItem = GetElvaVoItem(sourceNode);
                    string proposedText = thisElvaVoItem.Text;
                    if (this.allowDuplicate == false)
                    {
                        // A new name is proposed only when pasting into the node's current parent,
                        // compared as SelectedItem against the container's Parent.
                        if (this.SelectedItem == thisElvaVoItem.Parent)
                        {
                            proposedText = this.GenerateUniqueLabel(this.SelectedItem, thisElvaVoItem.Text, false);
                        }
                    }

                    // Moving is false, so by default OnNodeMoving adds a new item under the
                    // selected item and leaves the source in place.
                    NodeMovingArgs nodeMovingEventArgs = new NodeMovingArgs(new EventArgs(), sourceNode, this.SelectedItem, duplicateFound, id, proposedText, false);
                    OnNodeMoving(nodeMovingEventArgs);
                }
            }
        }

        protected virtual void OnNodeCopied(NodeArgs e)
        {
            if (NodeCopied != null) NodeCopied(this, e);
        }

        protected virtual void OnNodeCopying(NodeCopyingArgs e)
        {
            if (editedNode != null)
            {
                e.Cancel = true;
                return;
            }

            // Set before handlers run, so even a cancelled copy leaves these nodes ready to paste.
            this.copiedNodes = e.Nodes;

            if (NodeCopying != null)
            {
                NodeCopying(this, e);
            }

            if (e.Cancel == false)
            {
                NodeArgs nodeCopiedEventArgs = new NodeArgs(e.Nodes);
                OnNodeCopied(nodeCopiedEventArgs);
            }
        }

        internal virtual void OnNodeCollapsed(NodeArgs e)
        {
            if (NodeCollapsed != null) NodeCollapsed(this, e);
        }

        internal virtual void OnNodeCollapsing(NodeArgs e)
        {
            if (NodeCollapsing != null) NodeCollapsing(this, e);
        }

        protected virtual void OnNodeCut(NodeArgs e)
        {
            if (NodeCut != null) NodeCut(this, e);
        }

        protected virtual void OnNodeCutting(NodeCopyingArgs e)
        {
            if (editedNode != null)
            {
                e.Cancel = true;
                return;
            }

            // Same edit guard and copiedNodes assignment as copying. If NodeDeleting has handlers
            // and none cancels, and there is no DataContext, the selection is deleted and NodeCut
            // is raised.
            this.copiedNodes = e.Nodes;

            if (NodeCutting != null)
            {
                NodeCutting(this, e);
            }

            if (NodeDeleting != null)
            {
                NodeDeletingArgs deleteEventArgs = new NodeDeletingArgs(e.EventArgs, false);
                NodeDeleting(this, deleteEventArgs);
                if (deleteEventArgs.Cancel == false && this.DataContext == null)
                {
                    Delete();

                    NodeArgs cutEventArgs = new NodeArgs(e.Nodes);
                    OnNodeCut(cutEventArgs);
                }
            }
        }

        protected virtual void OnNodeDeleted(NodeArgs e)
        {
            if (NodeDeleted != null) NodeDeleted(this, e);
        }

        protected virtual void OnNodeDeleting(NodeDeletingArgs e)
        {
            // Removal happens only when at least one handler is attached, Cancel stays false and
            // no DataContext is set.
            if (NodeDeleting != null)
            {
                NodeDeleting(this, e);

                if (e.Cancel == false && this.DataContext == null)
                {
                    Delete();
                }
            }
        }

        internal virtual void OnNodeExpanded(NodeArgs e)
        {
            if (NodeExpanded != null) NodeExpanded(this, e);
        }

        internal virtual void OnNodeExpanding(NodeArgs e)
        {
            if (NodeExpanding != null) NodeExpanding(this, e);
        }

        protected virtual void OnNodeLabelEditing(NodeLabelEditingArgs e)
        {
            if (NodeLabelEditing != null) NodeLabelEditing(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Ctrl+A in multi-select mode clears and then reselects the whole tree.
            if (this.multiSelect == true &&
                Keyboard.Modifiers == ModifierKeys.Control &&
               e.Key == Key.A)
            {
                e.Handled = true;
                this.DeselectAllNodes();
                this.SelectAllNodes();
            }

            // Up and Down are marked handled in every case and move the selection only among
            // siblings under the same parent item; a top-level item does not move.
            if (e.Key == Key.Up)
            {
                e.Handled = true;
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.SelectedItem);
                if (thisElvaVoItem != null && thisElvaVoItem.Parent != null && !(thisElvaVoItem.Parent is ElvaVo))
                {
                    ElvaVoItem parentElvaVoItem = GetElvaVoItem(thisElvaVoItem.Parent);

                    int index = 0;
                    foreach (object node in parentElvaVoItem.Items)
                    {
                        // The match is by reference, so it only works when the items themselves
                        // are ElvaVoItem elements.
                        if (node == thisElvaVoItem && (index - 1) >= 0)
                        {
                            ElvaVoItem siblingElvaVoItem = GetElvaVoItem(parentElvaVoItem.Items[index - 1]);
                            siblingElvaVoItem.IsSelected = true;
                            break;
                        }
                        index++;
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                e.Handled = true;
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.SelectedItem);
                if (thisElvaVoItem != null && thisElvaVoItem.Parent != null && !(thisElvaVoItem.Parent is ElvaVo))
                {
                    ElvaVoItem parentElvaVoItem = GetElvaVoItem(thisElvaVoItem.Parent);

                    int index = 0;
                    foreach (object node in parentElvaVoItem.Items)
                    {
                        // Stops at the last sibling, without wrapping to the first.
                        if (node == thisElvaVoItem && (index + 1) < parentElvaVoItem.Items.Count)
                        {
                            ElvaVoItem siblingElvaVoItem = GetElvaVoItem(parentElvaVoItem.Items[index + 1]);
                            siblingElvaVoItem.IsSelected = true;
                            break;
                        }
                        index++;
                    }
                }
            }
            // F2 edits the first selected node. Otherwise Ctrl+C, Ctrl+V and Ctrl+X map to Copy,
            // Paste and Cut, and Ctrl+W does nothing.
            if (e.Key == Key.F2 && AllowLabelEdit == true)
            {
                e.Handled = true;
                if (this.SelectedNodes.Count > 0)
                    this.BeginEditInternal(this.SelectedNodes[0]);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.W:

                        break;
                    case Key.C:

                        Copy();
                        e.Handled = true;
                        break;
                    case Key.V:

                        Paste();
                        e.Handled = true;
                        break;
                    case Key.X:

                        Cut();
                        e.Handled = true;
                        break;
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Acted on at key-up, only with AllowDelete on and a non-empty selection;
            // OnNodeDeleting then raises NodeDeleting with this key event.
            if (e.Key == Key.Delete && this.SelectedNodes.Count > 0 && this.allowDelete == true)
            {
                NodeDeletingArgs nodeDeletingEventArgs = new NodeDeletingArgs(e, false);
                OnNodeDeleting(nodeDeletingEventArgs);
            }
        }
    }
}
