using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Talrelor.UI
{
    /// <summary>
    /// Class that defines and implements the TreeViewElement for this TreeView
    /// </summary>
    public partial class ElvaVoItem : TreeViewItem
    {
        /// <summary>
        /// A dependency property to allow the IsAccessible property to be used in XAML styles.
        /// </summary>
        public static readonly DependencyProperty IsAccessibleProperty =
            DependencyProperty.Register(
                "IsAccessible",
                typeof(bool),
                typeof(ElvaVoItem),
                new FrameworkPropertyMetadata(true, IsAccessibleChanged));

        /// <summary>
        /// Gets or sets a value indicating the accessibilty state (this is not the same as IsEnabled).
        /// </summary>
        [Category("Talrelor")]
        [Description ("Gets or sets a value indicating the accessibilty state (this is not the same as IsEnabled).")]
        [Bindable (true)]
        public bool IsAccessible
        {
          get { return (bool)GetValue (IsAccessibleProperty); }
          set { SetValue (IsAccessibleProperty, value); }
        }

        /// <summary>
        /// IsAccessible property change handler.
        /// </summary>
        /// <param name="sender">Reference to the sender dependency object.</param>
        /// <param name="args">Dependency property changed event arg.</param>
        private static void IsAccessibleChanged (DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
          bool isAccessible = (bool)args.NewValue;
          ElvaVoItem box = sender as ElvaVoItem;

          if (box != null)
            box.IsAccessible = isAccessible;
        }

        /// <summary>
        /// A dependency property to allow the ExpandedImageIndex property to be used in XAML styles.
        /// </summary>
        public static readonly DependencyProperty ExpandedImageIndexProperty =
            DependencyProperty.Register(
                "ExpandedImageIndex",
                typeof(int),
                typeof(ElvaVoItem),
                new FrameworkPropertyMetadata(1, ExpandedImageIndexPropertyChanged));
        /// <summary>
        /// Gets or sets a value indicating the expanded image source.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets a value indicating the expanded image source.")]
        [Bindable(true)]
        public int ExpandedImageIndex
        {
            get { return (int)GetValue(ExpandedImageIndexProperty); }
            set { SetValue(ExpandedImageIndexProperty, value); }
        }

        /// <summary>
        /// ExpandedImageIndex property change handler.
        /// </summary>
        /// <param name="sender">Reference to the sender dependency object.</param>
        /// <param name="e">The RoutedPropertyChangedEventArgs.</param>
        private static void ExpandedImageIndexPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            int index = (int)e.NewValue;
            ElvaVoItem box = sender as ElvaVoItem;
 
            if (box != null)
            {
              box.ExpandedImageIndex = index;
              // The image changes only when the node is expanded and the new index is inside
              // ImageSourceList (index < Count). A collapsed node keeps its image until it next
              // expands.
              if (box.IsExpanded && box.treeView != null && box.treeView.ImageSourceList.Count >= index + 1)
              {
                box.img.Source = box.treeView.ImageSourceList[index];
              }
            }
        }

        /// <summary>
        /// A dependency property to allow the Text property to be used in XAML styles.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(ElvaVoItem),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));
        /// <summary>
        /// Gets or sets a value indicating the label text.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets the text value for the item label.")]
        [Bindable(true)]
        public string Text
        {
            // The getter reads the label TextBox, not the dependency property, so text typed
            // during an in-place edit is returned before it ever reaches TextProperty.
            get { return textBox.Text; }
            set { 
              // The direct TextBox write still matters when the value equals the stored property
              // value. In that case SetValue raises no change callback, while the TextBox may hold
              // edited text.
              SetValue (TextProperty, value);
              textBox.Text = value; 
            }
        }

        private static void OnTextChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
          ElvaVoItem item = (ElvaVoItem)d;

          // Bindings and styles set the property without going through the CLR setter, so this
          // callback is what keeps the TextBox in step with them.
          item.textBox.Text = (string)e.NewValue;
        }

        /// <summary>
        /// A dependency property to allow the UnexpandedImageIndex property to be used in XAML styles.
        /// </summary>
        public static readonly DependencyProperty UnexpandedImageIndexProperty =
            DependencyProperty.Register(
                "UnexpandedImageIndex",
                typeof(int),
                typeof(ElvaVoItem),
                new FrameworkPropertyMetadata(0, UnexpandedImageIndexPropertyChanged));
        /// <summary>
        /// Gets or sets a value indicating the unexpanded image source.
        /// </summary>
        [Category("Talrelor")]
        [Description("Gets or sets a value indicating the unexpanded image source.")]
        [Bindable(true)]
        public int UnexpandedImageIndex
        {
            get { return (int)GetValue(UnexpandedImageIndexProperty); }
            set { SetValue(UnexpandedImageIndexProperty, value); }
        }

        /// <summary>
        /// UnexpandedImageIndex property change handler.
        /// </summary>
        /// <param name="sender">Reference to the sender dependency object.</param>
        /// <param name="e">The RoutedPropertyChangedEventArgs.</param>
        private static void UnexpandedImageIndexPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            int index = (int)e.NewValue;
            ElvaVoItem box = sender as ElvaVoItem;
 
            if (box != null)
            {
              box.UnexpandedImageIndex = index;
              if (!box.IsExpanded && box.treeView != null && box.treeView.ImageSourceList.Count >= index + 1)
              {
                box.img.Source = box.treeView.ImageSourceList[index];
              }
            }
        }

        /// <summary>
        /// Overridden TreeViewItem expanded event handler, in order to call  
        /// custom TreeViewItem_Expanded method and NodeExpanded event handler.  
        /// </summary>
        /// <param name="e">See MSDN for details.</param>
        protected override void OnExpanded (RoutedEventArgs e)
        {
          // The base call raises the Expanded routed event before the image and the tree events
          // are updated.
          base.OnExpanded (e);
          TreeViewItem_Expanded (this, e);
        }

        /// <summary>
        /// Image Mouse left button Down event handler, to so that image item selected when you click
        /// on an item's image as well as it's label.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void img_MouseLeftButtonDown (object sender, MouseButtonEventArgs e)
        {
          IsSelected = true;
        }

        /// <summary>
        /// TextBox got focus event handler, so that items label TextBox item selected when you click
        /// on an item's image as well as it's label.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void textBox_GotFocus (object sender, RoutedEventArgs e)
        {
          IsSelected = true;
        }

        /// <summary>
        /// TextBox previewMouseMove event handler, allows textBox handled bubbling events for drag/drop.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void textBox_PreviewMouseMove (object sender, MouseEventArgs e)
        {
          // Marking the preview event handled also stops the bubbling MouseMove from reaching
          // handlers not registered for handled events.
          if (edited)
          {
            // Allow drag/drop
            e.Handled = false;
          }
          else
          {
            // Stop drag/drop
            e.Handled = true;
          }
        }

        /// <summary>
        /// TreeViewItem expanded event handler to update the node image and raise
        /// the tree's node expanding and expanded events.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void TreeViewItem_Expanded (object sender, RoutedEventArgs e)
        {
          if (treeView != null && e.OriginalSource == sender)
          {
            // Items here is the hiding property, so this counts the host TreeViewItem's children
            // when there is a host. Expanding a childless node changes no image and raises no tree
            // events.
            if (Items.Count > 0)
            {
              // index + 1 <= Count keeps the lookup in range. With three images, index 2 is used
              // and index 3 is skipped.
              if (treeView.ImageSourceList.Count >= ExpandedImageIndex + 1)
              {
                img.Source = treeView.ImageSourceList[ExpandedImageIndex];
              }

              ElvaVo.NodeCollection items = new ElvaVo.NodeCollection ();

              // Inside a plain host TreeViewItem the reported node is the host's data item.
              // Otherwise it is this element itself.
              if (this.TreeViewItem != null)
              {
                items.Add (TreeViewItem.DataContext);
              }
              else
              {
                items.Add (this);
              }

              // Expanding and Expanded fire back to back, each with its own args over the same
              // one-item collection.
              treeView.OnNodeExpanding (new ElvaVo.NodeArgs (items));
              treeView.OnNodeExpanded (new ElvaVo.NodeArgs (items));
            }
          }
        }

        /// <summary>
        /// Overridden TreeViewItem collapsed event handler, in order to call  
        /// custom TreeViewItem_Collapsed method and NodeCollapsed event handler.  
        /// </summary>
        /// <param name="e">See MSDN for details.</param>
        protected override void OnCollapsed (RoutedEventArgs e)
        {
          base.OnCollapsed (e);
          TreeViewItem_Collapsed (this, e);
        }

        /// <summary>
        /// TreeViewItem collapsed event handler to allow all node events to be called even if the rest
        /// of the system hasn't seen the collapsed event.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void TreeViewItem_Collapsed (object sender, RoutedEventArgs e)
        {
          if (treeView != null && e.OriginalSource == sender)
          {
            // Unlike expansion, the collapsed image and events apply even when the node has no
            // children.
            if (treeView.ImageSourceList.Count >= UnexpandedImageIndex + 1)
            {
              img.Source = treeView.ImageSourceList[UnexpandedImageIndex];
            }

            ElvaVo.NodeCollection items = new ElvaVo.NodeCollection ();

            if (this.TreeViewItem != null)
            {
              items.Add (TreeViewItem.DataContext);
            }
            else
            {
              items.Add (this);
            }

            treeView.OnNodeCollapsing (new ElvaVo.NodeArgs (items));
            treeView.OnNodeCollapsed (new ElvaVo.NodeArgs (items));
          }
        }

        /// <summary>
        /// Set editing mode.
        /// </summary>
        internal void BeginEdit ()
        {
          // edited is set first so PreviewMouseMove stops blocking mouse input as soon as the
          // TextBox takes focus.
          edited = true;
          textBox.Background = SystemColors.WindowBrush;
          textBox.Foreground = SystemColors.WindowTextBrush;
          textBox.BorderThickness = new Thickness (1);
          textBox.IsReadOnly = false;
          textBox.SelectAll ();
          textBox.Focus ();

          // This is captured once the edit starts, so OriginalText holds the label as it was
          // before any typing.
          originalText = Text;
        }

        /// <summary>
        /// Clear editing mode.
        /// </summary>
        internal void EndEdit ()
        {
          // Highlight colours are applied only when leaving an actual edit. The constructor's call
          // finds edited false and keeps the TextBox default brushes.
          if (edited)
          {
            textBox.Background = SystemColors.HighlightBrush;
            textBox.Foreground = SystemColors.HighlightTextBrush;
          }
          edited = false;
          textBox.BorderThickness = new Thickness (0);
          textBox.IsReadOnly = true;

          // After this OriginalText equals the current label, so the pre-edit text must be read
          // before EndEdit runs.
          originalText = Text;
        }

        /// <summary>
        /// Overridden Drop event handler, to set ensure correct cursor during drag/drop and
        /// that the dropped state is set.
        /// </summary>
        /// <param name="e">See MSDN for details.</param>
        protected override void OnDrop (DragEventArgs e)
        {
          // The flag is set on every drop, before the base call. Only the Dropped setter clears it
          // again.
          dropped = true;

          base.OnDrop (e);
        }

        /// <summary>
        /// Event handler for loaded routed event raised.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void ElvaVoItem_Loaded (object sender, RoutedEventArgs e)
        {
          SetTreeView ();
        }

        /// <summary>
        /// Event handler for DataContextChanged routed event raised.
        /// </summary>
        /// <param name="sender">See MSDN for details.</param>
        /// <param name="e">See MSDN for details.</param>
        private void ElvaVoItem_DataContextChanged (object sender, DependencyPropertyChangedEventArgs e)
        {
          // SetTreeView runs first so that IsExpanded below targets the host TreeViewItem when one
          // is found. Every data context change leaves the node expanded.
          SetTreeView ();
          IsExpanded = true;
        }

        /// <summary>
        /// Set treeView by iterating up visual tree.
        /// </summary>
        private void SetTreeView ()
        {
          DependencyObject obj = this;
          bool setTreeViewItem = true;
          bool setParent = true;
          // The first plain TreeViewItem ancestor becomes the host whose Expanded and Collapsed
          // events drive this item. The next one supplies parent through its DataContext.
          // ElvaVoItem ancestors are skipped for both.
          while (!(obj is ElvaVo))
          {
            obj = VisualTreeHelper.GetParent (obj);
            // If this occurs we have been disconnected from the tree (deleted)
            if (obj == null)
            {
              // treeView, parent and the image keep whatever they held before.
              return;
            }
            if (obj is TreeViewItem && !(obj is ElvaVoItem) && setTreeViewItem)
            {
              setTreeViewItem = false;
              // Loaded and DataContextChanged both come here, so the handlers leave the
              // previous host before they are added to the current one.
              if (TreeViewItem != null)
              {
                TreeViewItem.Expanded -= new RoutedEventHandler (TreeViewItem_Expanded);
                TreeViewItem.Collapsed -= new RoutedEventHandler (TreeViewItem_Collapsed);
              }
              TreeViewItem = (TreeViewItem)obj;
              // Expanded and Collapsed bubble, so these handlers also run when any TreeViewItem
              // under the host changes state. They act only on the host's own events.
              TreeViewItem.Expanded += new RoutedEventHandler (TreeViewItem_Expanded);
              TreeViewItem.Collapsed += new RoutedEventHandler (TreeViewItem_Collapsed);
            }
            else if (obj is TreeViewItem && !(obj is ElvaVoItem))
            {
              if (setParent)
              {
                setParent = false;
                this.parent = ((TreeViewItem)obj).DataContext;
              }
            }
          }
          treeView = (ElvaVo)obj;
          // With neither a logical parent nor a host-derived parent, the tree itself becomes
          // Parent, marking a top-level node.
          if (this.Parent == null && this.parent == null)
          {
            this.parent = treeView;
          }

          int index = 0;
          // IsExpanded reads the host TreeViewItem when one was found above.
          if (IsExpanded == false)
          {
            index = UnexpandedImageIndex;
          }
          else
          {
            index = ExpandedImageIndex;
          }
          if (treeView.ImageSourceList.Count >= index + 1)
          {
            img.Source = treeView.ImageSourceList[index];
          }
        }
    }
}
