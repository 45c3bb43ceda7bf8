/*
 * Base class for per-module parameter objects: it derives from NotifyData, takes meter readings
 * through IMeterReciver, and also defines two attributes for describing fields. InitParam and
 * Clone both call RegistEvent, so a freshly initialized module and a clone both go through the
 * same registration step. Copy returns Clone, which copies the object through Lib.DeepClone.
 * CompileFiledList is built on first read by InitCompileList, given an empty index list and the
 * Simple field type, and each entry's Param is then set to this object.
 */
using WelriRia.Clients;
using WelriRia.Models.IO;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WelriRia.Common;
using System.ComponentModel.DataAnnotations;

namespace WelriRia.Clients.InfiniteModels {
    /// <summary>
    /// 每个设备模块的Param基类
    /// </summary>
    [Serializable]
    public class BaseParam : NotifyData, IMeterReciver {
        public string Name { get; set; } //模块名称里面会放很多信息
        public string ModuleID { get; set; }
        public int TagID { get; set; }

        /// <summary>
        /// Cache behind CompileFiledList; it stays null until the first read.
        /// </summary>
        private List<NotifyValueInfo> compileFiledList;

        //String标签类型: 在编译界面显示需要使用的字段，需要对应下面的标签列表配置并编译，通常情况不需要，都用默认的
        public int CompileType { get; set; }
        public string Tag { get; set; }
        public string TagEn { get; set; } //模块类型的英文注释
        public string InputType { get; set; }
        public string InputTypeEn { get; set; } //模块类型的英文注释

        public int ChnnIndex { get; set; } //通道的Index

        [XmlIgnore]
        public List<NotifyValueInfo> CompileFiledList {
            get {
                if (compileFiledList == null) {
                    // Built once; later reads return the same list even if the module's fields
                    // have changed since.
                    compileFiledList = GetAllCompileFiledInfo();
                }
                return compileFiledList;
            }
        }

        public BaseParam() {
        }

        /// <summary>
        /// 初始化参数的逻辑代码写这里
        /// </summary>
        /// <param name="TParam"></param>
        public virtual void InitParam(object TParam = null) {
            // Overrides must call base, or RegistEvent is skipped when the module is first
            // initialized.
            RegistEvent();
        }

        public override void ResetParam() {
        }

        /// <summary>
        /// Meter readings, one per channel; modules without channels ignore them.
        /// </summary>
        public virtual void ReceiveMeter(float[] data) {
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="param"></param>
        public virtual void SetParamValue(BaseParam param) {
            //do nothing
        }

        /// <summary>
        /// 复制参数，此处为左侧模块列表的复制参数值
        /// </summary>
        public virtual BaseParam Copy() {
            // Overriding Clone in a subclass also changes what Copy returns.
            return Clone();
        }

        //粘贴参数，把params里面的值赋给当前的模块
        public virtual void Paste(BaseParam param) {
        }

        /// <summary>
        /// 通过显示Attribute里面的CompileAttribute特性加载编译字段
        /// </summary>
        /// <returns></returns>
        protected virtual List<NotifyValueInfo> GetAllCompileFiledInfo() {
            var compileList = InitCompileList(new List<int>(), CompileFiledType.Simple);
            // Sets Param on every entry so that each entry refers back to the module it was built
            // for.
            compileList.ForEach(info => info.Param = this);
            return compileList;
        }

        protected BaseParam(BaseParam param) {
            Name = param.Name;
            Path = param.Path;
            ModuleID = param.ModuleID;
            TagID = param.TagID;
            CompileType = param.CompileType;
            ChnnIndex = param.ChnnIndex;
            BytesData = param.BytesData;
            InputType = param.InputType;
            InputTypeEn = param.InputTypeEn;
            // Shares the source's list by reference, so its entries keep Param pointing at the
            // source object; if the source had not built its list yet, this object builds its own
            // on first read.
            compileFiledList = param.compileFiledList;
        }

        public virtual BaseParam Clone() {
            var clone = WelriRia.Common.Lib.DeepClone<BaseParam>(this);
            // Registration is repeated on the clone, as InitParam does for a freshly initialized
            // module.
            clone.RegistEvent();
            return clone;
        }
    }

    /// <summary>
    /// 编译显示字段，显示到编译界面字段用这个标签,可以不用设置值
    /// </summary>
    public class CompileAttribute : Attribute {
        public int Index { get; set; }
        public object type { get; set; }
        public string ObjectFileName { get; set; }
        public string ObjectFileName_En { get; set; }
        public string StructFileName { get; set; }
        public uint StructFieldIndex { get; set; }
        /// <summary>
        /// 不发送到硬件，但是界面仍然需要展示
        /// </summary>
        public bool NotSendToDevice { get; set; }
        /// <summary>
        /// Stays -1 unless the attribute usage sets it.
        /// </summary>
        public int DisplayDecimalOffset = -1;

        public CompileAttribute() { }

    }

    public class RelaTypeAttribute : Attribute {
        public RelaTypeAttribute(Type  t) {
            RelativeStruct = t;
        }
        public Type RelativeStruct { get; set; }
    }

}
