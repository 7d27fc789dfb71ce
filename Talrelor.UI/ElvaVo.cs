/*
 * Holds the shared state, public properties and selection logic of a tree control derived from the
 * WPF TreeView. The nested argument classes carry data to the events raised from the
 * event-handling part of the class. ColoringCollection remembers each item's own brushes, so the
 * highlight painted on selection can be undone on deselection. Nearly every method converts a data
 * item to its ElvaVoItem container with GetElvaVoItem and then walks Items recursively, so results
 * depend on those containers being found. In multi-select mode the selection lives in
 * selectedNodes plus SelectedItem; otherwise it is only the TreeView's own IsSelected state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Talrelor.UI
{
    public partial class ElvaVo : System.Windows.Controls.TreeView
    {
        /// <summary>
        /// Plain object list used for the groups of nodes passed in event arguments and returned to
        /// callers. The new GetEnumerator hides List's only to return the same struct enumerator,
        /// so foreach over it behaves exactly as over a List&lt;object&gt;.
        /// </summary>
        public class NodeCollection : List<object>
        {
            public new List<Object>.Enumerator GetEnumerator()
            {
                return base.GetEnumerator();
            }
        }

        /// <summary>
        /// Pairs the raw mouse event with a data item. OnMouseDoubleClick builds it from
        /// SelectedItem, not from a hit test at the click point.
        /// </summary>
        public class NodeClickedArgs
        {
            private System.Windows.Input.MouseButtonEventArgs eventArgs;
            private Object node;

            public NodeClickedArgs(System.Windows.Input.MouseButtonEventArgs e, Object node)
            {
                this.eventArgs = e;
                this.node = node;
            }

            public System.Windows.Input.MouseButtonEventArgs MouseButtonEventArgs
            {
                get
                {
                    return this.eventArgs;
                }
            }

            public Object Node
            {
                get
                {
                    return this.node;
                }
            }
        }

        /// <summary>
        /// Cancel starts at the value passed to the constructor. A NodeDeleting handler sets it
        /// true to stop the removal that OnNodeDeleting and OnNodeCutting perform after the event
        /// returns.
        /// </summary>
        public class NodeDeletingArgs
        {
            private EventArgs eventArgs;
            private Boolean cancel;

            public NodeDeletingArgs(EventArgs e, Boolean cancel)
            {
                this.eventArgs = e;
                this.cancel = cancel;
            }

            public Boolean Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }

            /// <summary>
            /// Exposes the event data the deletion started from; from the Delete key it is the
            /// KeyEventArgs of OnKeyUp.
            /// </summary>
            public EventArgs e
            {
                get
                {
                    return this.eventArgs;
                }
            }
        }

        /// <summary>
        /// Shared by the copy and cut paths; Cancel starts false. In the copy path a handler that
        /// sets Cancel suppresses NodeCopied, and OnNodeCopying and OnNodeCutting set it themselves
        /// while a label edit is open.
        /// </summary>
        public class NodeCopyingArgs
        {
            private bool cancel;
            private EventArgs eventArgs;
            private NodeCollection nodes;

            public NodeCopyingArgs(EventArgs e, NodeCollection nodes)
            {
                this.cancel = false;
                this.eventArgs = e;
                this.nodes = nodes;
            }

            public bool Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }

            public EventArgs EventArgs
            {
                get
                {
                    return this.eventArgs;
                }
            }

            public NodeCollection Nodes
            {
                get
                {
                    return this.nodes;
                }
            }
        }

        /// <summary>
        /// Used for both NodeDragOver and NodeDragDrop. In OnDrop, DestinationParentNode is the
        /// item under the pointer, and a handler that sets Cancel stops every per-node NodeMoving
        /// for that drop.
        /// </summary>
        public class NodeDragDropArgs
        {
            private bool cancel;
            private Object destinationParentNode;
            private System.Windows.DragEventArgs dragEventArgs;
            private NodeCollection nodes;

            public NodeDragDropArgs(System.Windows.DragEventArgs e, NodeCollection nodes, object destinationParentNode)
            {
                this.cancel = false;
                this.dragEventArgs = e;
                this.nodes = nodes;
                this.destinationParentNode = destinationParentNode;
            }

            public bool Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }

            public object DestinationParentNode
            {
                get
                {
                    return this.destinationParentNode;
                }
            }

            public NodeCollection Nodes
            {
                get
                {
                    return this.nodes;
                }
            }

            public System.Windows.DragEventArgs DragEventArgs
            {
                get
                {
                    return this.dragEventArgs;
                }
            }
        }

        /// <summary>
        /// Raised from OnDragEnter; Nodes is whatever copiedNodes held at that moment.
        /// </summary>
        public class NodeDragEnterArgs
        {
            private System.Windows.DragEventArgs dragEventArgs;
            private NodeCollection nodes;

            public NodeDragEnterArgs(System.Windows.DragEventArgs e, NodeCollection nodes)
            {
                this.dragEventArgs = e;
                this.nodes = nodes;
            }

            public NodeCollection Nodes
            {
                get
                {
                    return this.nodes;
                }
            }

            public System.Windows.DragEventArgs DragEventArgs
            {
                get
                {
                    return this.dragEventArgs;
                }
            }
        }

        /// <summary>
        /// Payload of the plain notifications such as NodeDeselected, NodeMoved, NodeCopied and
        /// NodeDeleted, each built around a collection of data items.
        /// </summary>
        public class NodeArgs
        {
            private NodeCollection nodes;

            public NodeArgs(NodeCollection nodes)
            {
                this.nodes = nodes;
            }

            public NodeCollection Nodes
            {
                get
                {
                    return this.nodes;
                }
            }
        }

        /// <summary>
        /// Label holds the edited text and cannot be changed by handlers. AfterLabelEdit applies it
        /// only when Cancel stays false and both Label and Node are non-null.
        /// </summary>
        public class NodeLabelEditingArgs
        {
            private bool cancel;
            private string label;
            private object node;

            public NodeLabelEditingArgs(string label, object node)
            {
                this.cancel = false;
                this.label = label;
                this.node = node;
            }

            public bool Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }

            public string Label
            {
                get
                {
                    return this.label;
                }
            }

            public object Node
            {
                get
                {
                    return this.node;
                }
            }
        }

        /// <summary>
        /// Describes one node of a drop or paste. ModifyNodes starts true; a NodeMoving handler can
        /// set it false so OnNodeMoving leaves Items alone but still changes selection and raises
        /// NodeMoved, or set Cancel to skip all of that. Moving true relocates the node; false adds
        /// a new item in its place. ProposedName is the label used when a name clash was detected,
        /// and Id is shared by all nodes of one gesture.
        /// </summary>
        public class NodeMovingArgs
        {
            private bool cancel;
            private object destinationParentNode;
            private Boolean duplicateFound;
            private EventArgs eventArgs;
            private Guid id;
            private bool modifyNodes;
            private bool moving;
            private object node;
            private string proposedName;

            public NodeMovingArgs(EventArgs e, object node, object destinationParentNode, Boolean duplicateFound, Guid id, string proposedName, bool moving)
            {
                this.cancel = false;
                this.eventArgs = e;
                this.node = node;
                this.destinationParentNode = destinationParentNode;
                this.duplicateFound = duplicateFound;
                this.modifyNodes = true;
                this.id = id;
                this.moving = moving;
                this.proposedName = proposedName;
            }

            public bool Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }

            public object DestinationParentNode
            {
                get
                {
                    return this.destinationParentNode;
                }
            }

            public Boolean DuplicateFound
            {
                get
                {
                    return this.duplicateFound;
                }
            }

            public EventArgs EventArgs
            {
                get
                {
                    return this.eventArgs;
                }
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
            }

            public bool ModifyNodes
            {
                get
                {
                    return this.modifyNodes;
                }
                set
                {
                    this.modifyNodes = value;
                }
            }

            public bool Moving
            {
                get
                {
                    return this.moving;
                }
                set
                {
                    this.moving = value;
                }
            }

            public object Node
            {
                get
                {
                    return this.node;
                }
            }

            public string ProposedName
            {
                get
                {
                    return this.proposedName;
                }
                set
                {
                    this.proposedName = value;
                }
            }
        }

        /// <summary>
        /// Snapshot of an item's own foreground and background, taken before the selection
        /// highlight overwrites them.
        /// </summary>
        private class Coloring
        {
            public ElvaVoItem Node;
            public Brush ForeColor;
            public Brush BackColor;            
        }

        /// <summary>
        /// Keyed by container rather than data item, because the brushes belong to the ElvaVoItem
        /// element.
        /// </summary>
        private class ColoringCollection : List<Coloring>
        {
            /// <summary>
            /// Captures the brushes currently on the item. SelectNode calls this only when neither
            /// brush is a highlight brush, so the stored look is the unselected one.
            /// </summary>
            public void Add(ElvaVoItem node)
            {
                Coloring coloring = new Coloring();
                coloring.Node = node;
                coloring.BackColor = node.Background;
                coloring.ForeColor = node.Foreground;

                base.Add(coloring);
            }

            /// <summary>
            /// Matches by reference, while GetColoring matches with Equals. The two can disagree
            /// only if ElvaVoItem overrides Equals.
            /// </summary>
            public bool Contains(ElvaVoItem node)
            {
                int index = 0;
                bool isFound = false;
                while (index < this.Count && isFound == false)
                {
                    isFound = (this[index].Node == node) ? true : false;
                    if (isFound == false)
                        index++;
                }

                return isFound;
            }

            /// <summary>
            /// Linear scan using Equals. Null means no brushes were saved, and DeselectNode then
            /// falls back to the system window brushes.
            /// </summary>
            public Coloring GetColoring(ElvaVoItem node)
            {
                int index = 0;
                bool isFound = false;
                while (index < this.Count && isFound == false)
                {
                    isFound = (this[index].Node.Equals(node)) ? true : false;
                    if (isFound == false)
                        index++;
                }

                if (isFound == false)
                {
                    return null;
                }
                else
                    return this[index];
                
             }

            /// <summary>
            /// Returns List's own struct enumerator, so foreach over the collection works as over a
            /// List&lt;Coloring&gt;.
            /// </summary>
            public new List<Coloring>.Enumerator GetEnumerator()
            {
                return base.GetEnumerator();
            }
            
        }

        /// <summary>
        /// Handler signatures for the events declared for this control; each receives the control
        /// as sender.
        /// </summary>
        public delegate void NodeClickedHandler(object sender, NodeClickedArgs e);
        public delegate void NodeCopyingHandler(object sender, NodeCopyingArgs e);
        public delegate void NodeDeletingHandler(object sender, NodeDeletingArgs e);
        public delegate void NodeDragDropHandler(object sender, NodeDragDropArgs e);
        public delegate void NodeDragEnterHandler(object sender, NodeDragEnterArgs e);
        public delegate void NodeHandler(object sender, NodeArgs e);
        public delegate void NodeLabelEditingHandler(object sender, NodeLabelEditingArgs e);
        public delegate void NodeMovingHandler(object sender, NodeMovingArgs e);
        
            
        /// <summary>
        /// Splits a label of the form "Name (n)" into Name (group 1) and n (group 3). Example:
        /// "Folder (2)" gives group 1 "Folder" and group 3 "2"; "Folder" alone matches with group 3
        /// unsuccessful, which CompareLabels treats as no number.
        /// </summary>
        private static readonly Regex SequencePattern = new Regex(@"([^\(]+)( \((\d+)\))?$");

        /// <summary>
        /// Permission flags behind the Allow* properties. All start false, so a new control refuses
        /// copy, cut, delete, label editing and moves, and it adjusts names to keep siblings unique
        /// until these are enabled.
        /// </summary>
        private bool allowCopy;
        private bool allowCut;
        private bool allowDelete;
        private bool allowDuplicate;
        private bool allowLabelEdit;
        private bool allowMoving;
        /// <summary>
        /// Nodes held for Paste and for a running drag; null means nothing to paste, which is what
        /// CanPaste reports. Copy, cut, the start of a drag and OnDrop each replace it.
        /// </summary>
        private NodeCollection copiedNodes;
        private bool checkBoxes;        
        /// <summary>
        /// True while DoDragDrop runs from OnMouseMove. OnDrop accepts a payload only while it is
        /// set, so only drags started by this control are taken.
        /// </summary>
        private bool dragging;
        /// <summary>
        /// Item under the pointer during a drag. OkToDropNodes and the move branch of OnNodeMoving
        /// read it as the target.
        /// </summary>
        private Object dropNode;
        /// <summary>
        /// Start point of a Shift range. A plain click in multi-select mode sets it, and it is
        /// cleared once a range has been selected from it.
        /// </summary>
        private Object anchorNode;
        private bool multiSelect;
        private string pathSeparator;
        /// <summary>
        /// Multi-select selection as data items, kept apart from TreeView.SelectedItem, which holds
        /// at most one item. Single-select mode does not add to it.
        /// </summary>
        private NodeCollection selectedNodes;
        private ColoringCollection colorings;
        private List<ImageSource> imageSourceList;
		/// <summary>
		/// Item whose label is being edited, or null. While it is set, copy, cut and move requests
		/// are cancelled, and the next selection change finishes the edit through AfterLabelEdit.
		/// </summary>
		private object editedNode = null;

        /// <summary>
        /// Sets state only; containers do not exist yet, so nothing here touches the visual tree.
        /// </summary>
        public ElvaVo()
        {
            this.allowCopy = false;
            this.allowCut = false;
            this.allowDelete = false;
            this.allowDuplicate = false;
            this.allowLabelEdit = false;
            this.allowMoving = false;
            this.checkBoxes = false;
            this.dragging = false;
			this.editedNode = null;
            this.multiSelect = false;
            this.dropNode = null;
            this.anchorNode = null;
            this.copiedNodes = null;
            this.selectedNodes = new NodeCollection();
            this.colorings = new ColoringCollection();
            this.imageSourceList = new List<ImageSource>();
            // The C# literal is escaped, so the default separator is one backslash character.
            this.pathSeparator = "\\";
        }

        #region Properties

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if copying nodes is allowed.")]
        public bool AllowCopy
        {
            get
            {
                return this.allowCopy;
            }
            set
            {
                this.allowCopy = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if cutting nodes is allowed.")]
        public bool AllowCut
        {
            get
            {
                return this.allowCut;
            }
            set
            {
                this.allowCut = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if deleting nodes is allowed.")]
        public bool AllowDelete
        {
            get
            {
                return this.allowDelete;
            }
            set
            {
                this.allowDelete = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value allowing duplicate named siblings under a single parent.")]
        public bool AllowDuplicate
        {
            get
            {
                return this.allowDuplicate;
            }
            set
            {
                this.allowDuplicate = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if editing node labels is allowed.")]
        public bool AllowLabelEdit
        {
            get
            {
                return this.allowLabelEdit;
            }
            set
            {
                this.allowLabelEdit = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if moving nodes (drag/drop) is allowed.")]
        public bool AllowMoving
        {
            get
            {
                return this.allowMoving;
            }
            set
            {
                this.allowMoving = value;
            }
        }

        [Browsable(false)]
        public bool CanPaste
        {
            get
            {
                // True once a collection has been stored, even an empty one; Paste also requires a
                // selected item.
                return !(this.copiedNodes == null);
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if checkboxes are displayed in the tree.")]
        public bool CheckBoxes
        {
            get
            {
                return this.checkBoxes;
            }
            set
            {
                this.checkBoxes = value;
                // Pushes the new flag to the existing containers right away. SetItemCheckState
                // stops a level at the first item without a container.
                SetItemCheckState(this.Items);
            }
        }

        [Browsable(false)]
        public NodeCollection CheckedNodes
        {
            get
            {
                return GetCheckedNodes();
            }
        }

        [Browsable(false)]
        public List<ImageSource> ImageSourceList
        {
            get
            {
                return this.imageSourceList;
            }
            set
            {
                this.imageSourceList = value;
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets a value indicating if multiple selections are allowed.")]
        public bool MultiSelect
        {
            get
            {
                return this.multiSelect;
            }
            // Order matters: turning multi-select off calls DeselectAllNodes while multiSelect is
            // still true, so the multi-select highlights and selectedNodes are cleared too.
            // Turning it on forces CheckBoxes off.
            set
            {
                if (multiSelect == true && value == false)
                {
                    this.DeselectAllNodes();
                }

                this.multiSelect = value;

                if (this.multiSelect == true)
                {
                    this.CheckBoxes = false;
                }
            }
        }

        [Category("Contoso")]
        [Description("Gets or sets the character used to separate hierarchy levels.")]
        public string PathSeparator
        {
            get
            {
                return this.pathSeparator;
            }
            set
            {
                this.pathSeparator = value;
            }
        }

        /// <summary>
        /// Builds a fresh collection on each call, but in multi-select mode it also prunes the
        /// stored selectedNodes as a side effect.
        /// </summary>
        [Browsable(false)]
        public NodeCollection SelectedNodes
        {
            get
            {
                NodeCollection nodes = new NodeCollection();
                
                if (multiSelect == true)
                {
                    // Seeds the empty multi-select set with the TreeView's own selection, so a
                    // single click before any Ctrl-click still counts.
                    if (this.selectedNodes.Count == 0 && this.SelectedItem != null)
                        this.selectedNodes.Add(this.SelectedItem);

                    for (int i = 0; i < this.selectedNodes.Count; ++i)
                    {
                        ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.selectedNodes[i]);
                        // Check if parent is null and item was removed from tree
                        if (thisElvaVoItem.Parent == null && this.Items.Contains(thisElvaVoItem) == false)
                        {
                            // Stepping i back after RemoveAt rechecks the entry that slid into
                            // position i. Example: with [A, B, C] and B gone, i goes from 1 to 0
                            // and the loop's ++i brings it back to 1, which now holds C.
                            this.selectedNodes.RemoveAt(i);
                            i--;
                        }
                    }

                    foreach (object node in this.selectedNodes)
                        nodes.Add(node);
              
                }

                // Appended last when missing, so in single-select mode the result is SelectedItem
                // alone or empty.
                if (this.SelectedItem != null && nodes.Contains(this.SelectedItem) == false)
                    nodes.Add(this.SelectedItem);

                return nodes;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing unless CheckBoxes is on; then walks every level and marks each container
        /// checked.
        /// </summary>
        public void CheckAllNodes()
        {
            if (this.checkBoxes == true)
            {
                SetCheckedState(this.Items, true);
            }
        }

        /// <summary>
        /// A null node means the whole tree; otherwise the node and all its descendants are
        /// checked.
        /// </summary>
        public void CheckAllNodes(object node)
        {
            if (this.checkBoxes == true)
            {
                if (node == null)
                {
                    this.CheckAllNodes();
                    return;
                }

                ElvaVoItem parentElvaVoItem = GetElvaVoItem(node);
                parentElvaVoItem.Checked = true;
                SetCheckedState(parentElvaVoItem.Items, true);
            }
        }

        public void UncheckAllNodes()
        {
            if (this.checkBoxes == true)
            {
                SetCheckedState(this.Items, false);
            }
        }

        public void UncheckAllNodes(object node)
        {
            if (this.checkBoxes == true)
            {
                if (node == null)
                {
                    this.UncheckAllNodes();
                    return;
                }

                ElvaVoItem parentElvaVoItem = GetElvaVoItem(node);
                parentElvaVoItem.Checked = false;
                SetCheckedState(parentElvaVoItem.Items, false);
            }
        }

        /// <summary>
        /// Depth first through Items, whether or not a branch is expanded.
        /// </summary>
        private void SetCheckedState(ItemCollection nodes, Boolean isChecked)
        {
            foreach (object node in nodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
                thisElvaVoItem.Checked = isChecked;

                if (thisElvaVoItem.Items.Count > 0)
                {
                    SetCheckedState(thisElvaVoItem.Items, isChecked);
                }
            }
        }

        /// <summary>
        /// Collects data items, not containers, in pre-order, so a parent comes before its checked
        /// descendants. Example: A checked with checked child B gives [A, B].
        /// </summary>
        private NodeCollection GetCheckedNodes()
        {
            NodeCollection checkedNodes = new NodeCollection();
            GetCheckedNodes(this.Items, checkedNodes);

            return checkedNodes;
        }

        private void GetCheckedNodes(ItemCollection nodes, NodeCollection checkedNodes)
        {
            foreach (object node in nodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
                if (thisElvaVoItem.Checked == true)
                {
                    checkedNodes.Add(node);
                }

                if (thisElvaVoItem.Items.Count > 0)
                {
                    GetCheckedNodes(thisElvaVoItem.Items, checkedNodes);
                }
            }
        }

        private void SetItemCheckState(ItemCollection nodes)
        {
            foreach (object node in nodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
                // A node without a container ends the loop for the rest of this level, not only
                // for that node.
                if (thisElvaVoItem == null)
                    break;

                thisElvaVoItem.ShowCheckBox = this.checkBoxes;

                SetItemCheckState(thisElvaVoItem.Items);
            }
        }

        public void ExpandAllNodes()
        {
            foreach (object node in this.Items)
            {
                ExpandAllNodes(node);
            }
        }

        /// <summary>
        /// Expands the node and every level below it, so opening a child later shows its branch
        /// already expanded.
        /// </summary>
        public void ExpandAllNodes(object node)
        {
            ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
            thisElvaVoItem.IsExpanded = true;
            SetExpandedState(thisElvaVoItem.Items, true);
        }

        public void CollapseAllNodes()
        {
            foreach (object node in this.Items)
            {
                CollapseAllNodes(node);
            }
        }

        public void CollapseAllNodes(object node)
        {
            ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
            thisElvaVoItem.IsExpanded = false;
            SetExpandedState(thisElvaVoItem.Items, false);
        }

        private void SetExpandedState(ItemCollection nodes, Boolean isExpanded)
        {
            foreach (Object node in nodes)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
                thisElvaVoItem.IsExpanded = isExpanded;

                if (thisElvaVoItem.Items.Count > 0)
                {
                    SetExpandedState(thisElvaVoItem.Items, isExpanded);
                }
            }
        }

        /// <summary>
        /// Callers pass a position relative to this control, such as e.GetPosition(this).
        /// </summary>
        public Object GetNodeAt(System.Windows.Point point)
        {
            return GetNodeAt(point, this.Items);
        }

        /// <summary>
        /// Tests each item's BoundingRectangle in pre-order and returns the first data item that
        /// contains the point, or null. A parent is tested before its children, so where rectangles
        /// overlap the parent wins.
        /// </summary>
        private object GetNodeAt(System.Windows.Point point, ItemCollection items)
        {
            Object node = null;

            foreach (object item in items)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(item);
                Rect rect = thisElvaVoItem.BoundingRectangle;
                if (rect.Contains(point))
                {
                    node = item;
                    break;
                }

                node = GetNodeAt(point, thisElvaVoItem.Items);
                if (node != null)
                    break;
            }

            return node;
        }

        /// <summary>
        /// In multi-select mode, first clears the highlight and membership of each node; then, in
        /// either mode, clears IsSelected on the TreeView's selected container.
        /// </summary>
        public void DeselectAllNodes()
        {
            if (multiSelect == true)
                DeselectAllNodes(this.Items);

            if (this.SelectedItem != null)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(this.SelectedItem);
                thisElvaVoItem.IsSelected = false;
            }
        }

        /// <summary>
        /// A null node means the whole tree. selectedNodes is emptied at the end, which drops
        /// entries outside this subtree as well.
        /// </summary>
        public void DeselectAllNodes(object node)
        {
            if (multiSelect == true)
            {
                if (node == null)
                {
                    DeselectAllNodes();
                    return;
                }

                DeselectNode(node); // deselect top node

                ElvaVoItem elvaVoItem = GetElvaVoItem(node);
                DeselectAllNodes(elvaVoItem.Items);

                this.selectedNodes.Clear();
            }
        }

        /// <summary>
        /// Returns early when no container is found, so NodeDeselected is raised only for nodes
        /// that have one.
        /// </summary>
        public void DeselectNode(object node)
        {
            ElvaVoItem thisElvaVoItem = GetElvaVoItem(node);
            if (thisElvaVoItem == null)
                return;

            if (this.multiSelect == true)
            {
                if (this.selectedNodes.Contains(node))
                    this.selectedNodes.Remove(node);
            }
            else
            {
                // In single-select mode only the currently selected item loses IsSelected; any
                // other node passed here just has its brushes reset.
                if (this.SelectedItem == node)
                {
                    thisElvaVoItem.IsSelected = false;
                }
            }

            // Restores the brushes saved by SelectNode, or the system window brushes when none
            // were saved.
            Coloring coloring = this.colorings.GetColoring(thisElvaVoItem);

            if (coloring == null)
            {
                thisElvaVoItem.Background = SystemColors.WindowBrush;
                thisElvaVoItem.Foreground = SystemColors.WindowTextBrush;
            }
            else if (coloring != null)
            {
                thisElvaVoItem.Background = coloring.BackColor;
                thisElvaVoItem.Foreground = coloring.ForeColor;
            }

            // NodeDeselected is raised even when the node was not selected before.
            NodeCollection nodes = new NodeCollection();
            nodes.Add(node);
            OnNodeDeselected(new NodeArgs(nodes));
        }

        /// <summary>
        /// Compares Text exactly and case-sensitively. With searchAllChildren true, a node that has
        /// children is searched into and its own Text is not compared. Example: searching "X" in a
        /// root "X" whose leaf child is also "X" returns only the child. With searchAllChildren
        /// false, only this level is compared.
        /// </summary>
        public NodeCollection Find(ItemCollection items, String label, Boolean searchAllChildren)
        {
            NodeCollection nodes = new NodeCollection();

            foreach (object item in items)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(item);

                if (thisElvaVoItem != null && searchAllChildren == true && thisElvaVoItem.Items.Count > 0)
                {
                    nodes.AddRange(this.Find(thisElvaVoItem.Items, label, searchAllChildren));
                }
                else if (thisElvaVoItem != null && thisElvaVoItem.Text == label)
                {
                    nodes.Add(item);
                }
            }
            return nodes;
        }

        public void SelectAllNodes()
        {
            if (multiSelect == true)
                SelectAllNodes(this.Items);
        }

        /// <summary>
        /// A null node means the whole tree. selectedNodes is emptied first, so afterwards it holds
        /// only this node and its descendants.
        /// </summary>
        public void SelectAllNodes(object node)
        {
            if (multiSelect == true)
            {
                if (node == null)
                {
                    this.SelectAllNodes();
                    return;
                }

                this.selectedNodes.Clear();

                SelectNode(node);  // select top node

                ElvaVoItem elvaVoItem = GetElvaVoItem(node);
                SelectAllNodes(elvaVoItem.Items);
            }
        }

        /// <summary>
        /// Saves the item's own brushes before painting the highlight, so DeselectNode can put them
        /// back. A node without a container is ignored.
        /// </summary>
        public void SelectNode(object node)
        {
            ElvaVoItem elvaVoItem = GetElvaVoItem(node);
            if (elvaVoItem == null)
                return;

            Coloring coloring = this.colorings.GetColoring(elvaVoItem);

            if (coloring == null)
            {
                // Captured only when neither brush is already a highlight brush, so selecting an
                // item twice does not store the highlight as its own look.
                if (elvaVoItem.Background != SystemColors.HighlightBrush && 
                    elvaVoItem.Foreground != SystemColors.HighlightTextBrush)
                    this.colorings.Add(elvaVoItem);
            }
            else
            {
                // Refreshes an existing snapshot with any non-highlight brush the item now shows,
                // so colors set by other code while it was unselected are kept.
                if (elvaVoItem.Foreground != SystemColors.HighlightTextBrush)
                    coloring.ForeColor = elvaVoItem.Foreground;
                if (elvaVoItem.Background != SystemColors.HighlightBrush)
                    coloring.BackColor = elvaVoItem.Background;
            }

            // Multi-select records the item in selectedNodes without touching IsSelected.
            // Single-select sets IsSelected, which can make the TreeView run OnSelectedItemChanged
            // in turn.
            if (this.multiSelect == true)
            {
                if (this.selectedNodes.Contains(node) == false)
                    this.selectedNodes.Add(node);
            }
            else
            {
                elvaVoItem.IsSelected = true;
            }

            if (coloring == null)
            {
                elvaVoItem.Background = SystemColors.HighlightBrush;
                elvaVoItem.Foreground = SystemColors.HighlightTextBrush;
            }
            else if (coloring != null)
            {
                // A saved window brush counts as plain and is replaced by the highlight; any other
                // saved brush is shown unchanged while selected. Example: a saved BackColor of Red
                // stays Red, while a saved WindowBrush becomes HighlightBrush.
                if (coloring.BackColor == SystemColors.WindowBrush)
                    elvaVoItem.Background = SystemColors.HighlightBrush;
                else
                    elvaVoItem.Background = coloring.BackColor;

                if (coloring.ForeColor == SystemColors.WindowTextBrush)
                    elvaVoItem.Foreground = SystemColors.HighlightTextBrush;
                else
                    elvaVoItem.Foreground = coloring.ForeColor;
            }
        }

        /// <summary>
        /// Depth-first; DeselectNode already ignores nodes without a container, and the null check
        /// here skips recursing into them.
        /// </summary>
        private void DeselectAllNodes(ItemCollection nodes)
        {
            foreach (object node in nodes)
            {
                DeselectNode(node);

                ElvaVoItem elvaVoItem = GetElvaVoItem(node);
                if (elvaVoItem != null && elvaVoItem.Items.Count > 0)
                {
                    DeselectAllNodes(elvaVoItem.Items);
                }
            }
        }

        private void SelectAllNodes(ItemCollection nodes)
        {
            foreach (Object node in nodes)
            {
                SelectNode(node);

                ElvaVoItem elvaVoItem = GetElvaVoItem(node);
                if (elvaVoItem != null && elvaVoItem.Items.Count > 0)
                {
                    SelectAllNodes(elvaVoItem.Items);
                }
            }
        }

        /// <summary>
        /// Adds expanded items in pre-order. A node without a container returns from the whole
        /// current level.
        /// </summary>
        private void FindExpandedNodes(ItemCollection nodes, NodeCollection list)
        {
            for (int i = 0; i < nodes.Count; ++i)
            {
                ElvaVoItem thisElvaVoItem = GetElvaVoItem(nodes[i]);
                if (thisElvaVoItem == null)
                    return;

                if (thisElvaVoItem.IsExpanded == true)
                {
                    list.Add(nodes[i]);
                }

                if (thisElvaVoItem.Items.Count > 0)
                {
                    FindExpandedNodes(thisElvaVoItem.Items, list);
                }
            }
        }

        public Boolean IsNodeSelected(object node)
        {
            if (node == null)
                return false;

            // Selected means equal to SelectedItem or contained in selectedNodes, so the test
            // covers both modes.
            return (node.Equals(this.SelectedItem) || this.selectedNodes.Contains(node));
        }



		#endregion
    }
}
