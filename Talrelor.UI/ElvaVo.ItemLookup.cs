using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Talrelor.UI
{
    public partial class ElvaVo : TreeView
    {
        /// <summary>
        /// Maps a node to its container. A ElvaVoItem is returned as it is; any other data
        /// item is searched for in the visual tree, matching the DataContext of the nearest
        /// enclosing TreeViewItem. Null or the tree itself gives null.
        /// </summary>
        public ElvaVoItem GetElvaVoItem(object item)
        {
            return GetElvaVoItem(this, item, null);
        }

        private ElvaVoItem GetElvaVoItem(Visual visual, object item, TreeViewItem currentTreeViewItem)
        {
            ElvaVoItem result = null;
            if (item is ElvaVoItem)
            {
                return (ElvaVoItem)item;// return ElvaVoItem directly
            }
            else
            {
                if (item == null || item is ElvaVo)
                {
                    return null;
                }
                // Only generated containers are found, so items not yet realised, such as under
                // collapsed parents, give null.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
                {
                    Visual visual2 = (Visual)VisualTreeHelper.GetChild(visual, i);
                    if (visual2 is ElvaVoItem)
                    {
                        // A ElvaVoItem matches when the TreeViewItem found above it in the
                        // visual tree is bound to the item.
                        if (currentTreeViewItem != null && currentTreeViewItem.DataContext == item)
                        {
                            result = (ElvaVoItem)visual2;
                        }
                    }
                    else if (visual2 is TreeViewItem)
                    {
                        currentTreeViewItem = (TreeViewItem)visual2;
                    }

                    if (result != null)
                    {
                        break;
                    }

                    result = this.GetElvaVoItem(visual2, item, currentTreeViewItem);
                    if (result != null)
                    {
                        break;
                    }
                }
                return result;
            }
        }
    }
}
