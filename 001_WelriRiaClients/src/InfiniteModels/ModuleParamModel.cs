/*
 * Turns a list of field-level value updates into the parameter items of a ModuleParam command.
 * Each NotifyValueInfo ties a value to its module parameter and to the StructFieldInfo that
 * locates the field. Utilities.GetJsonParam walks the list and skips display-only fields. It
 * formats each value by its runtime type, then either adds a single item directly or groups
 * indexed values that share a field index into one bracketed array string. InfoValueBuilder is the
 * per-field accumulator used during that grouping.
 */
using WelriRia.Clients.InfiniteModels.DSPModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Timers;

namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// Pairs a value with the parameter and the field it belongs to; equality and the text form
    /// rest on Param and FieldInfo as well as the value.
    /// </summary>
    [Serializable]
    public class NotifyValueInfo
    {

        public INotifyValue Value { get; set; }

        public BaseParam Param { get; set; }

        public StructFieldInfo FieldInfo { get; set; }
        public NotifyValueInfo(INotifyValue value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Two infos are equal only when both have a Param or both lack one, module IDs match when
        /// present, and this FieldInfo is non-null and equal to the other's; Value is not compared,
        /// so two updates to the same field compare equal whatever their values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is NotifyValueInfo))
            {
                return false;
            }

            NotifyValueInfo info = obj as NotifyValueInfo;

            if (((this.Param == null && info.Param != null) || (this.Param != null && info.Param == null)))
            {
                return false;
            }
            else if (info.Param != null && this.Param.ModuleID != info.Param.ModuleID)
            {
                return false;
            }
            if (this.FieldInfo != null)
            {
                return FieldInfo.Equals(info.FieldInfo);
            }
            return false;
        }

        /// <summary>
        /// The copy shares the same Value and FieldInfo objects and gets a cloned Param.
        /// </summary>
        public virtual object Clone()
        {
            NotifyValueInfo info = new NotifyValueInfo(Value);
            info.FieldInfo = FieldInfo;
            info.Param = Param.Clone();

            return info;
        }

        public override string ToString()
        {
            // Builds text in the form Name.Field:value from Param.Name, FieldInfo.FieldName and
            // the current value.
            return this.Param.Name + "." + this.FieldInfo.FieldName + ":" + this.Value.Value.ToString();
        }

    }


    /// <summary>
    /// Locates one field of a parameter structure by name and index, with optional item indexes for
    /// array elements and a flag for display-only use.
    /// </summary>
    [Serializable]
    public class StructFieldInfo
    {
        public string FieldName { get; set; }

        public UInt32 FieldIndex { get; set; }

        public string ObjectFileName { get; set; }

        public string ObjectFileName_En { get; set; }


        /// <summary>
        /// 字段值的类型
        /// </summary>
        public CompileFiledType Type { get; set; }

        public object valueType { get; set; }

        public int[] ItemIndexs { get; set; }

        /// <summary>
        /// 只用于显示的字段，需要显示字段时为false，启动预览页面等需要显示到device但不编辑的参数时为true（PGA&EQbypass）
        /// </summary>
        public bool NotSendToDevice { get; set; }

        /// <summary>
        /// 显示小数保留位数，参照ConstStringAvoidCrcs.DefaultDecimalOffset
        /// 默认保留1位
        /// </summary>
        public int DisplayDecimalOffset = 1;
        /// <summary>
        /// Compares item indexes element by element, with both null counting as equal, then name,
        /// field index, value type, decimal offset and the send flag; the object file names and
        /// valueType are left out, and objects of different runtime types are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            StructFieldInfo item = obj as StructFieldInfo;
            if (((this.ItemIndexs == null && item.ItemIndexs != null) || (this.ItemIndexs != null && item.ItemIndexs == null)) || (this.ItemIndexs != null && this.ItemIndexs.Length != item.ItemIndexs.Length))
            {
                return false;
            }

            if (this.ItemIndexs != null)
            {
                for (int i = 0; i < this.ItemIndexs.Length; i++)
                {
                    if (this.ItemIndexs[i] != item.ItemIndexs[i])
                    {
                        return false;
                    }
                }
            }
            return this.FieldName == item.FieldName && this.FieldIndex == item.FieldIndex && this.Type == item.Type
                && this.DisplayDecimalOffset == item.DisplayDecimalOffset && this.NotSendToDevice == item.NotSendToDevice;
        }

        public override string ToString()
        {
            // For example, FieldName Gain with FieldIndex 3 gives Gain[3].
            return this.FieldName + "[" + this.FieldIndex.ToString() + "]";
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// 得到通用通道参数
        /// </summary>
        /// <param name="listinfo"></param>
        /// <param name="cmdData"></param>
        public static void GetJsonParam(List<NotifyValueInfo> listinfo, ref ModuleParam cmdData)
        {
            //把具有相同key的数据拼接成一组数据
            Dictionary<int, InfoValueBuilder> dictsValue = new Dictionary<int, InfoValueBuilder>();

            // Unindexed values are added to cmdData.datas as soon as they are met, while indexed
            // ones are added only after the loop, so every grouped item follows all the direct
            // ones.
            foreach (var info in listinfo)
            {

                //快速筛选的参数不需要发下去，跳过
                if (info.FieldInfo.NotSendToDevice)
                {
                    continue;
                }

                var itemIndex = string.Empty;
                // Only the first item index is used; an empty or missing index list gives -1,
                // meaning the value is sent as a plain single item.
                var index = info.FieldInfo.ItemIndexs != null && info.FieldInfo.ItemIndexs.Length != 0 ? info.FieldInfo.ItemIndexs[0] : -1;//小数组有多个索引值，可能为-1表示为大数组
                // The field index becomes the p_id that keys both direct items and grouped
                // entries.
                var pid = (int)info.FieldInfo.FieldIndex;

                // For router crosspoint flags the index is flat over inputs times outputs and is
                // split back into an input,output pair; e.g. with OutputNum 4, index 9 gives input
                // 2 and output 1, so itemIndex becomes 2,1. Other router fields fall back to the
                // plain index.
                if (info.Param is IRouter)
                {
                    //矩阵相关的特殊处理
                    MixerPara t = (MixerPara)(int)info.FieldInfo.FieldIndex;
                    switch (t)
                    {
                        case MixerPara.IsPointAuto:
                        case MixerPara.IsPointSolo:
                        case MixerPara.IsPointMute:
                            {
                                IRouter r = (IRouter)info.Param;
                                var inputSource = (int)Math.Floor((index * 1.0f / r.OutputNum));
                                var outputDestination = index % r.OutputNum;
                                itemIndex = inputSource.ToString() + "," + outputDestination.ToString();
                            }
                            break;
                        default:
                            {
                                if (index > -1)
                                {
                                    itemIndex = index.ToString();
                                }
                            }
                            break;
                    }

                }
                else if (index > -1)
                {
                    itemIndex = index.ToString();
                }

                ParamItem item = new ParamItem();
                item.p_id = pid;
                string value = string.Empty;

                // Integer types are written as digits, float and double with invariant culture so
                // the decimal separator is always a dot, bool as 1 or 0, and string in single
                // quotes; for any other type value stays empty and p_type is not set here.
                if (info.Value.Value.GetType() == typeof(int) || info.Value.Value.GetType() == typeof(short) || info.Value.Value.GetType() == typeof(ushort)
                    || info.Value.Value.GetType() == typeof(UInt32))
                {
                    item.p_type = EValueType.INT;
                    value = info.Value.Value.ToString();

                }
                else if (info.Value.Value.GetType() == typeof(float) || info.Value.Value.GetType() == typeof(double))
                {
                    item.p_type = EValueType.FLOAT;
                    value = Convert.ToString(info.Value.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (info.Value.Value.GetType() == typeof(bool))
                {
                    item.p_type = EValueType.BOOL;
                    value = (bool)info.Value.Value ? "1" : "0";
                }
                else if (info.Value.Value.GetType() == typeof(string))
                {
                    item.p_type = EValueType.STRING;
                    value = "'" + info.Value.Value.ToString() + "'";
                }

                // Indexed values become [index,value] entries collected per p_id; the first entry
                // for a p_id fixes the ValueType of the whole group.
                if (!string.IsNullOrEmpty(itemIndex))
                {
                    string entry = "[" + itemIndex + "," + value + "],";
                    if (!dictsValue.ContainsKey(pid))
                    {
                        InfoValueBuilder valueBuilder = new InfoValueBuilder();
                        valueBuilder.Strb.Append(entry);
                        valueBuilder.ValueType = item.p_type;
                        dictsValue.Add(pid, valueBuilder);
                    }
                    else
                    {
                        dictsValue[pid].Strb.Append(entry);
                    }
                }
                else
                {
                    item.p_value = value;
                    cmdData.datas.Add(item);
                }
            }

            // Each group loses its trailing comma. E.g. entries [0,1.5], and [2,3], become
            // [[0,1.5],[2,3]], while a lone [0,1.5] stays as it is.
            foreach (int pid in dictsValue.Keys)
            {
                StringBuilder builder = dictsValue[pid].Strb;
                if (builder.Length > 0)
                {
                    builder.Remove(builder.Length - 1, 1);
                    if (builder.ToString().Contains("],["))
                    {
                        //只有一个索引值，说明不是二维数组，不需要再加[ ]
                        builder.Insert(0, "[");
                        builder.Append("]");
                    }
                    ParamItem item = new ParamItem();
                    item.p_id = pid;
                    item.p_type = dictsValue[pid].ValueType;
                    item.p_value = builder.ToString();
                    cmdData.datas.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Accumulates the bracketed entries for one p_id together with the value type they share.
    /// </summary>
    public class InfoValueBuilder
    {
        public EValueType ValueType;

        public StringBuilder Strb;

        public InfoValueBuilder()
        {
            Strb = new StringBuilder();
        }
    }

}
