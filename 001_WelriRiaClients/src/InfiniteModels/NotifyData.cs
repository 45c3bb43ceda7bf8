using WelriRia.Clients.InfiniteModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WelriRia.Models.IO
{
    /// <summary>
    /// Base of the module params: finds the [Compile] values of an object and raises
    /// NotifyValueChanged when one of them changes.
    /// </summary>
    [Serializable]
    public class NotifyData
    {
        public string Path { get; set; }

        public byte[] BytesData { get; set; }

        /// <summary>
        /// Raised with the info of the compiled value that changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<NotifyValueInfo> NotifyValueChanged;

        public virtual void ResetParam()
        {
        }

        /// <summary>
        /// Hooks every value of the param's CompileFiledList (InitParam does this once).
        /// </summary>
        protected void RegistEvent()
        {
            if (!(this is BaseParam param))
            {
                return;
            }
            foreach (var info in param.CompileFiledList)
            {
                var changed = info;
                info.Value.PropertyChanged += (s, e) => NotifyValueChanged?.Invoke(this, changed);
            }
        }

        /// <summary>
        /// One info per [Compile] value of this object. Values in lists get their index appended to
        /// itemIndexes, values in 2-D arrays the flat index in*OutputNum+out; child objects add
        /// their own [Compile] values with the indexes reached so far.
        /// </summary>
        protected List<NotifyValueInfo> InitCompileList(List<int> itemIndexes, CompileFiledType kind)
        {
            var list = new List<NotifyValueInfo>();
            foreach (PropertyInfo pi in GetType().GetProperties())
            {
                var attr = pi.GetCustomAttribute<CompileAttribute>();
                if (attr != null)
                {
                    addCompileValue(list, pi.GetValue(this), pi.Name, attr, itemIndexes, kind);
                }
            }
            return list;
        }

        private static void addCompileValue(List<NotifyValueInfo> list, object value, string name, CompileAttribute attr, List<int> itemIndexes, CompileFiledType kind)
        {
            if (value is INotifyValue notifyValue)
            {
                list.Add(new NotifyValueInfo(notifyValue)
                {
                    FieldInfo = new StructFieldInfo
                    {
                        FieldName = name,
                        FieldIndex = attr.StructFieldIndex,
                        ObjectFileName = attr.ObjectFileName,
                        ObjectFileName_En = attr.ObjectFileName_En,
                        NotSendToDevice = attr.NotSendToDevice,
                        DisplayDecimalOffset = attr.DisplayDecimalOffset,
                        Type = kind,
                        valueType = attr.type,
                        ItemIndexs = itemIndexes.ToArray()
                    }
                });
            }
            else if (value is NotifyData child)
            {
                list.AddRange(child.InitCompileList(itemIndexes, kind));
            }
            else if (value is Array matrix && matrix.Rank == 2)
            {
                int outputNum = matrix.GetLength(1);
                for (int i = 0; i < matrix.GetLength(0); i++)
                {
                    for (int j = 0; j < outputNum; j++)
                    {
                        addCompileValue(list, matrix.GetValue(i, j), name, attr, new List<int>(itemIndexes) { i * outputNum + j }, CompileFiledType.Collection);
                    }
                }
            }
            else if (value is IList items)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    addCompileValue(list, items[i], name, attr, new List<int>(itemIndexes) { i }, CompileFiledType.Collection);
                }
            }
        }
    }
}
