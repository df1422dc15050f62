using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Collections;

namespace JalveVex.Windows.Forms.Design
{
	/// <summary>
	/// Класс, поддерживающий редактирование коллекции NodeCollection
	/// </summary>
	public class NodeCollectionEditor
		: UITypeEditor
	{
		#region Область данных

		private static System.Type[] m_coll_type;

		#endregion

		#region Управление типами в коллекции

		/// <summary>
		/// Изменение элементов коллеции
		/// </summary>
		/// <param name="context">контекст редактирования (свойство и компонент)</param>
		/// <param name="provider">интерфейс с бижайшими сервисами</param>
		/// <param name="value">отредактированная коллекция</param>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Values that are not a NodeCollection leave the original value returned unchanged, and
			// so does an exception thrown during editing, once it is shown to the user.
			JalveVex.Collections.NodeCollection coll = value as JalveVex.Collections.NodeCollection;
			if (coll != null)
			{
				string name = string.Empty;
				if (context != null)
				{
					// When a context is present, the title is the instance text joined to the
					// property display name.
					name = context.Instance.ToString();
					name += App.Formatting.g.dm() + context.PropertyDescriptor.DisplayName;
				}
				try
				{
					if (name!=string.Empty)
                        return App.Formatting.r.EditValue(name, coll, GetNodeTypes());
                    return App.Formatting.r.EditValue(coll, GetNodeTypes());
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
			}
			return value;
		}

		/// <summary>
		/// Возвращает стиль редактирования
		/// </summary>
		/// <param name="context">контекст редактирования (свойство и компонент)</param>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
			ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		internal static Assembly GetNodeAssembly()
		{
			return Assembly.GetAssembly(typeof(JalveVex.Windows.Forms.Data.NodeBase));
		}

		/// <summary>
		/// Node types are collected once and cached for the whole process. If the assembly is not
		/// found, null is returned and the lookup is tried again on the next call.
		/// </summary>
		internal static Type[] GetNodeTypes()
		{
			if (m_coll_type == null)
			{
				Assembly ass = GetNodeAssembly();
				if (ass != null)
				{
					ArrayList coll = new ArrayList();
					foreach (Type type in ass.GetTypes())
					{
						// Accepted types are public, concrete NodeBase subclasses that declare
						// DesignTimeVisible(true) themselves. The attribute is not inherited here.
						if (type.IsPublic && !type.IsAbstract &&
							type.IsSubclassOf(typeof(JalveVex.Windows.Forms.Data.NodeBase)))
						{
							DesignTimeVisibleAttribute[] attrs =
								(DesignTimeVisibleAttribute[])type.GetCustomAttributes(
								typeof(DesignTimeVisibleAttribute), false);
							if (attrs != null && attrs.Length > 0 && attrs[0].Visible)
								coll.Add(type);
						}
					}
					m_coll_type = (Type[])coll.ToArray(typeof(Type));
					return m_coll_type;
				}
			}
			return m_coll_type;
		}

		#endregion
	}
}
