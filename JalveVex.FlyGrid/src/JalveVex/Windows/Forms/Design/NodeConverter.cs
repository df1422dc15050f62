using System;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Design
{
	/// <summary>
	/// Поддержка сериализации
	/// </summary>
	public class NodeConverter
		: System.ComponentModel.TypeConverter
	{
		#region Логика структуры данных

		/// <summary>
		/// Вспомогательная структуда данных
		/// </summary>
		internal struct NodeConstructor
		{
			/// <summary>
			/// Тип аргументов
			/// </summary>
			public Type[] argTypes;
			/// <summary>
			/// Объекты аргументов
			/// </summary>
			public object[] args;
			/// <summary>
			/// Тип сериализуемого экземпляра
			/// </summary>
			public Type type;

			#region Конструкторы

			/// <summary>
			/// Конструктор с полной инициализацией
			/// </summary>
			/// <param name="type">Тип сериализуемого экземпляра</param>
			/// <param name="argTypes">Тип аргументов</param>
			/// <param name="args">Объекты аргументов</param>
			public NodeConstructor(Type type, Type[] argTypes, Object[] args)
			{
				this.type = type;
				this.argTypes = argTypes;
				this.args = args;
			}

			#endregion

			/// <summary>
			/// Добавить аргументы
			/// </summary>
			/// <param name="addArgTypes">типы аргументов</param>
			/// <param name="addArgs">аргументы</param>
			public void AddArgs(Type[] addArgTypes, Object[] addArgs)
			{
				// Both existing arrays must be non-null. The instance from Empty cannot take extra
				// arguments.
				Type[] newArgTypes= new Type[argTypes.Length+addArgTypes.Length];
				Array.Copy(argTypes,newArgTypes,argTypes.Length);
				Array.Copy(addArgTypes,0,newArgTypes,argTypes.Length,addArgTypes.Length);
				this.argTypes = newArgTypes;
				Object[] newArgs = new Object[args.Length+addArgs.Length];
				Array.Copy(args,newArgs,args.Length);
				Array.Copy(addArgs,0,newArgs,args.Length,addArgs.Length);
				this.args = newArgs;
			}

			/// <summary>
			/// Возвращает пустую структуру
			/// </summary>
			public static NodeConstructor Empty
			{
				// All fields are null. GetConstructor on this instance would fail.
				get {return new NodeConverter.NodeConstructor(null,null,null);}
			}

			/// <summary>
			/// Возвращает конструктор
			/// </summary>
			public MemberInfo GetConstructor()
			{
				// Returns null when the type has no public constructor with exactly these argument
				// types.
				return type.GetConstructor(this.argTypes);
			}
		}

		#endregion

		#region Сериализация

		/// <summary>
		/// Получение вспомогательной структуры данных
		/// </summary>
		/// <param name="type">Тип инициализируемого элемента</param>
		/// <param name="argTypes">Тип аргументов базового конструктора</param>
		/// <param name="args">Объекты аргументов базового конструктора</param>
		/// <returns>СТруктура вспомогательных данных</returns>
		internal virtual NodeConstructor CreateConstructor(Node node, 
			Type type, Type[] argTypes, Object[] args)
		{
			Object[] data = null;
			Type[] types = null;
			NodeConstructor ret;
			// Node without children: only Value is passed, plus State when it is not Normal.
			// Otherwise Items are copied into a Node[] argument.
			if (!node.HasChildren)
			{
				if (node.State==NodeState.Normal)
				{ // обычное состояние
					types = new Type[] {typeof(Object)};
					data = new Object[] {node.Value};
				}
				else
				{ // специальное состояние
					types = new Type[] {typeof(Object), typeof(NodeState)};
					data = new Object[] {node.Value, node.State};
				}
			}
			else
			{
				Node[] nodes = new Node[node.Items.Count];
				node.Items.CopyTo(nodes,0);
                if (node.State == NodeState.Normal)
                { // обычное состояние
                    types = new Type[] { typeof(Object), typeof(Node[]) };
                    data = new Object[] { node.Value, nodes };
                }
                else
                { // специальное состояние
                    types = new Type[] { typeof(Object), typeof(Node[]), typeof(NodeState) };
                    data = new Object[] { node.Value, nodes, node.State };
                }
			}
			ret = new NodeConstructor(type,types,data);
			// Extra arguments are appended after the node's own only when both the types and the
			// values are non-empty.
			if (args!=null && args.Length>0
				&& argTypes!=null && argTypes.Length>0)
			{
				ret.AddArgs(argTypes,args);
			}
			return ret;
		}

		/// <summary>
		/// Проверка возможности преобразования
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Преобразовать
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType == typeof(InstanceDescriptor) 
				&& value is JalveVex.Windows.Forms.Data.Node)
			{
				Node node = (Node)value;
				NodeConstructor data = CreateConstructor(node, typeof(Node), null, null);
				ConstructorInfo ci = (ConstructorInfo)data.GetConstructor();
				// With no matching Node constructor, conversion falls back to the base converter.
				if  (ci != null) 
				{
					return new InstanceDescriptor(ci, data.args);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion
	}
}
