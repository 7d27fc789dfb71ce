/*
 * Builds a tree item whose header is a horizontal panel holding a check box, an image and a
 * read-only label text box. It keeps the edit, drop and check-box state, the owning ElvaVo tree,
 * an optional host TreeViewItem, and an override for Parent. IsExpanded, IsSelected and Items go
 * to the host when one is set, and to the base item when none is. Level and DisplayMemberPath
 * climb the ancestors through the tree's GetElvaVoItem.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Talrelor.UI
{
    /// <summary>
    /// Replacement TreeViewItem.
    /// </summary>
    public partial class ElvaVoItem : TreeViewItem
    {
        private CheckBox checkBox;
        private TextBox textBox;
        private Image img;
        /// <summary>
        /// True only between BeginEdit and EndEdit. While it is set, the label accepts typing and
        /// mouse moves over it are not marked handled.
        /// </summary>
        private bool edited;
        private bool showCheckBox;
        private string originalText;
        private bool dropped;
        /// <summary>
        /// Stays null when the parameterless constructor is used, until SetTreeView finds an ElvaVo
        /// ancestor. Until then, Level, DisplayMemberPath and the image updates do nothing.
        /// </summary>
        private ElvaVo treeView;
        private TreeViewItem treeViewItem;
        /// <summary>
        /// When set, this replaces base.Parent in the Parent property. SetTreeView assigns it
        /// either an outer host's DataContext or the tree itself.
        /// </summary>
        private object parent;
        /// <summary>
        /// The indices 0 and 1 match the dependency property defaults, so WPF raises no change
        /// callback for them.
        /// </summary>
        public ElvaVoItem () : this (null, "", 0, 1) { }
        public ElvaVoItem (ElvaVo treeView, string label, int unexpandedImageIndex, int expandedImageIndex)
        {
          Loaded += new RoutedEventHandler (ElvaVoItem_Loaded);
          DataContextChanged += new DependencyPropertyChangedEventHandler (ElvaVoItem_DataContextChanged);

          AllowDrop = true;

          this.treeView = treeView;

          StackPanel stackPanel = new StackPanel ();
          stackPanel.AllowDrop = true;
          stackPanel.Orientation = Orientation.Horizontal;
          Header = stackPanel;

          checkBox = new CheckBox ();
          checkBox.IsChecked = false;
          checkBox.VerticalAlignment = VerticalAlignment.Center;
          stackPanel.Children.Add (checkBox);
          // Make sure checkbox is aligned with treeView setting.
          if (this.treeView != null)
          {
            // Follows the tree's CheckBoxes setting. With no tree the box is collapsed.
            this.ShowCheckBox = this.treeView.CheckBoxes;
          }
          else
          {
            this.ShowCheckBox = false;
          }

          img = new Image ();
          img.AllowDrop = true;
          img.VerticalAlignment = VerticalAlignment.Center;
          img.Margin = new Thickness (0, 0, 2, 0);
          img.MouseLeftButtonDown += new MouseButtonEventHandler (img_MouseLeftButtonDown);
          stackPanel.Children.Add (img);
          // Each index change runs its callback, which sets the image only when the tree is known
          // and its list holds that index. The image must already exist here.
          UnexpandedImageIndex = unexpandedImageIndex;
          ExpandedImageIndex = expandedImageIndex;

          edited = false;
          textBox = new TextBox ();
          textBox.AllowDrop = true;
          textBox.Text = label;
          // EndEdit uses textBox, so it has to run after the text box is created. Because edited
          // is false, no highlight is applied. The label just becomes read-only with no border,
          // and OriginalText takes the label.
          EndEdit ();
          textBox.VerticalAlignment = VerticalAlignment.Center;
          textBox.GotFocus += new RoutedEventHandler (textBox_GotFocus);
          // Unless the item is being edited, mouse moves over the label are marked handled, which
          // the handler's own comments describe as stopping drag/drop.
          textBox.PreviewMouseMove += new MouseEventHandler (textBox_PreviewMouseMove);
          stackPanel.Children.Add (textBox);

          dropped = false;
          this.treeViewItem = null;
          this.parent = null;
        }

        /// <summary>
        /// Gets or sets a brush that describes the background color of a control.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets a brush that describes the background color of a control.")]
        public Brush Background
        {
          get { return textBox.Background; }
          // The getter reads only the text box. BeginEdit and EndEdit recolour the text box
          // directly, so the getter can then differ from base.Background.
          set { textBox.Background = value; base.Background = value; }
        }

        /// <summary>
        /// Gets the bounding rectangle.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets the bounding rectangle.")]
        internal Rect BoundingRectangle
        {
          get {
            Rect bounds = new Rect ();
            if (treeView != null)
            {
              Point point = new Point (0, 0);
              // The item's top-left corner in the tree's coordinates. The size is the header
              // panel's, so children are excluded. Before layout that size is 0 by 0.
              Point position = TranslatePoint (point, treeView);
              Size size = new Size (((StackPanel)Header).ActualWidth, ((StackPanel)Header).ActualHeight);

              bounds.Location = position;
              bounds.Size = size;
            }
            // Without a tree this is an empty Rect at 0,0.
            return bounds;
          }
        }

        /// <summary>
        /// Gets or sets the checked state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the checked state.")]
        public bool Checked
        {
          get { return checkBox.IsChecked.Value; }
          set { checkBox.IsChecked = value; }
        }

        /// <summary>
        /// Gets the item's path of labels through the hierarchy.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets the hierarchy level number.")]
        public string DisplayMemberPath
        {
          get {
            string displayMemberPath = Text;

            if (treeView == null)
            {
              return displayMemberPath;
            }

            ElvaVoItem parent = null;

            // A climb that starts from the item's own Parent. An ancestor's label is prepended
            // only if that ancestor's own Parent is non-null, so the outermost one reached is left
            // out. Example: for label C, with ancestor B (Parent set) and then A (Parent null),
            // the result is B, the separator, and C.
            parent = treeView.GetElvaVoItem (Parent);
            while (parent != null && parent.Parent != null)
            {
              displayMemberPath = parent.Text + treeView.PathSeparator + displayMemberPath;
              parent = treeView.GetElvaVoItem (parent.Parent);
            }

            return displayMemberPath;
          }
        }

        /// <summary>
        /// Gets or sets the dropped state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the dropped state.")]
        internal bool Dropped
        {
          get { return dropped; }
          // OnDrop sets this to true. Apart from the constructor, only this setter clears it.
          set { dropped = value; }
        }

        /// <summary>
        /// Gets the editing state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the editing state.")]
        public bool Edited
        {
          // Read-only. Only BeginEdit and EndEdit change it.
          get { return edited; }
        }

        /// <summary>
        /// Gets or sets a brush that describes the foreground color of a control.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets a brush that describes the foreground color of a control.")]
        public Brush Foreground
        {
          get { return textBox.Foreground; }
          set { textBox.Foreground = value; base.Foreground = value; }
        }

        /// <summary>
        /// Gets or sets this node's expanded state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets this node's expanded state.")]
        public new bool IsExpanded
        {
          get {
            if (TreeViewItem != null)
            {
              return TreeViewItem.IsExpanded;
            }
            return base.IsExpanded;
          }
          set {
            if (TreeViewItem != null)
            {
              TreeViewItem.IsExpanded = value;
            }
            else
            {
              base.IsExpanded = value;
            }
          }
        }

        /// <summary>
        /// Gets or sets this node's selected state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets this node's selected state.")]
        public new bool IsSelected
        {
          get {
            if (TreeViewItem != null)
            {
              return TreeViewItem.IsSelected;
            }
            return base.IsSelected;
          }
          set {
            if (TreeViewItem != null)
            {
              TreeViewItem.IsSelected = value;
            }
            else
            {
              base.IsSelected = value;
            }
          }
        }

        /// <summary>
        /// Gets this node's child items.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets this node's selected state.")]
        public new ItemCollection Items
        {
          get {
            if (TreeViewItem != null)
            {
              // Once a host is set, the children are the host's. TreeViewItem_Expanded therefore
              // tests the host's child count.
              return TreeViewItem.Items;
            }
            return base.Items;
          }
        }

        /// <summary>
        /// Gets the hierarchy level number.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets the hierarchy level number.")]
        public int Level
        {
          get {
            int level = 0;
            ElvaVoItem parent = null;

            if (treeView == null)
            {
              return level;
            }

            // Uses the same climb as DisplayMemberPath. Example: ancestors B (Parent set) and then
            // A (Parent null) give 1, and a direct child of such an A gives 0.
            parent = treeView.GetElvaVoItem(Parent);
            while (parent != null && parent.Parent != null)
            {
              level++;
              parent = treeView.GetElvaVoItem(parent.Parent);
            }

            return level;
          }
        }

        /// <summary>
        /// Gets the original pre-edited text value for the item label.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets the original pre-edited text value for the item label.")]
        [Browsable (false)]
        public string OriginalText
        {
          // BeginEdit and EndEdit both copy the current label here.
          get { return originalText; }
        }

        /// <summary>
        /// Gets this node's parent.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets this node's parent.")]
        public new object Parent
        {
          get {
            if (parent != null)
            {
              // Set by SetTreeView. Otherwise this is the logical parent from the base class.
              return parent;
            }
            return base.Parent;
          }
        }

        /// <summary>
        /// Gets or sets the is checkbox shown state.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the is checkbox shown state.")]
        internal bool ShowCheckBox
        {
          get { return showCheckBox; }
          set
          {
            showCheckBox = value;
            if (showCheckBox)
            {
              checkBox.Visibility = Visibility.Visible;
            }
            else
            {
              // Collapsed, unlike Hidden, frees the box's layout space, so the image moves left.
              checkBox.Visibility = Visibility.Collapsed;
            }
          }
        }

        /// <summary>
        /// Gets or sets the containing TreeViewItem.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the editing state.")]
        internal TreeViewItem TreeViewItem
        {
          get { return treeViewItem; }
          // Setting this directly skips the Expanded and Collapsed handler hookup that SetTreeView
          // performs.
          set { treeViewItem = value; }
        }
    }
}
