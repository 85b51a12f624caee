/*
 * Holds display settings for the cam editor: one ChartProperties object per curve chart, plus
 * table and warning-area options. Each chart's name is fixed at construction. The file reader uses
 * that name to match saved chart nodes back to the right object.
 */
namespace PelreLin.Component.Motion.ECam.Model.ECamDataProperties {

    /// <summary>
    /// A chart's name cannot change after construction. The file writer stores only Name and
    /// IsShow, so Height keeps its default of 200 when data is loaded from a file.
    /// </summary>
    public class ChartProperties {
        private string chartName;

        /// <summary>
        /// 是否显示图表
        /// </summary>
        public bool IsShow { get; set; } = true;

        public int Height { get; set; } = 200;

        internal ChartProperties(string name) {
            chartName = name;
        }

        /// <summary>
        /// 图表名称
        /// </summary>
        public string Name => chartName;
    }

    /// <summary>
    /// The four chart objects are created once and exposed through getter-only properties, so
    /// callers change their settings but never replace them. Only IsShowMaxMinValue and the charts'
    /// IsShow flags go through the file reader and writer.
    /// </summary>
    public class EditorProperties {

        /// <summary>
        /// 位移图属性
        /// </summary>
        public ChartProperties DisplacementChartProp { get; } = new ChartProperties("Displacement");

        /// <summary>
        /// 速度图属性
        /// </summary>
        public ChartProperties VelocityChartProp { get; } = new ChartProperties("Velocity");

        /// <summary>
        /// 加速度图属性
        /// </summary>
        public ChartProperties AccelerationChartProp { get; } = new ChartProperties("Acceleration");

        /// <summary>
        /// 急跳图属性
        /// </summary>
        public ChartProperties JerkChartProp { get; } = new ChartProperties("Jerk");

        /// <summary>
        /// 表格区高度
        /// </summary>
        public int TableAreaHeight { get; set; } = 240;

        /// <summary>
        /// 显示警告区
        /// </summary>
        public bool IsShowWarningArea { get; set; } = true;

        internal EditorProperties() { }

        /// <summary>
        /// 显示最高最低值
        /// </summary>
        public bool IsShowMaxMinValue { get; set; }

        /// <summary>
        /// 显示限制位置
        /// </summary> 
        public bool IsShowLimitLine { get; set; }
    }
}
