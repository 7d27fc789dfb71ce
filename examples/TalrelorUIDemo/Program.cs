using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Talrelor.UI;

namespace TalrelorUIDemo
{
	/// <summary>
	/// One window: an ElvaVo tree and two text boxes whose bound Text is validated through RalviZo.
	/// </summary>
	public static class Program
	{
		/// <summary>The object the text boxes are bound to.</summary>
		public class Order
		{
			public string Quantity { get; set; } = "5";
			public string Code { get; set; } = "AB-12";
		}

		[STAThread]
		public static void Main()
		{
			ElvaVo tree = new ElvaVo();
			// Turning multi-select on hides the check boxes, so it is set first.
			tree.MultiSelect = true;
			tree.CheckBoxes = true;
			tree.AllowLabelEdit = true;
			tree.AllowMoving = true;
			tree.AllowCopy = true;
			tree.AllowCut = true;
			tree.AllowDelete = true;
			tree.AllowDrop = true;
			// Delete and cut remove nodes only through a NodeDeleting handler that does not cancel.
			tree.NodeDeleting += (sender, e) => e.Cancel = false;
			ElvaVoItem root = new ElvaVoItem(tree, "Projects", 0, 1);
			root.Items.Add(new ElvaVoItem(tree, "Samples", 0, 1));
			root.Items.Add(new ElvaVoItem(tree, "Results", 0, 1));
			tree.Items.Add(root);
			tree.Items.Add(new ElvaVoItem(tree, "Methods", 0, 1));

			// Only the text boxes get the Order: a tree with a DataContext treats itself as data-bound.
			Order order = new Order();
			StackPanel panel = new StackPanel();
			panel.Children.Add(tree);
			panel.Children.Add(new Label { Content = "Quantity (1 to 100):" });
			TextBox quantity = BoundTextBox("Quantity", order);
			RalviZo.SetExpectedType(quantity, "int");
			RalviZo.SetMinInclusive(quantity, "1");
			RalviZo.SetMaxInclusive(quantity, "100");
			panel.Children.Add(quantity);
			panel.Children.Add(new Label { Content = "Code (two letters, a dash, two digits):" });
			TextBox code = BoundTextBox("Code", order);
			RalviZo.SetPattern(code, "^[A-Z]{2}-[0-9]{2}$");
			panel.Children.Add(code);

			new Application().Run(new Window { Title = "Talrelor UI demo", Width = 400, Height = 400, Content = panel });
		}

		private static TextBox BoundTextBox(string path, Order order)
		{
			TextBox box = new TextBox();
			box.DataContext = order;
			Binding binding = new Binding(path);
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			box.SetBinding(TextBox.TextProperty, binding);
			// Initialized and bound, so RalviZo installs its rules on the binding at once.
			box.BeginInit();
			box.EndInit();
			return box;
		}
	}
}
