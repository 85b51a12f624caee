using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Xpf.Core;
using System.Collections.Specialized;
using System.Linq.Expressions;
using PelreLin.DranoVel.Programming.Project.Function;


namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PositionPlanTableManager : PelreLin.DranoVel.Programming.Address.Usage.IAddressUsageFunction
    {
         /// <summary>
        /// 所有POU通訊都使用，用來確定來源是否是此Project。
        /// </summary>
        public Guid guid = Guid.NewGuid();

        /// <summary>
        /// 双轴定位暂时储存地址
        /// </summary>
        short doubleAddressTemp;

        /// <summary>
        /// 双轴定位圆弧暂时储存地址
        /// </summary>
        short doubleCircleAddressTemp;

        private bool coordinateIsX = true;


        private PositionItemManager positionItem;
        public PositionItemManager PositionItem { get { return positionItem; } }

        private PositionItemManager positonItemInput;
        public PositionItemManager PositonItemInput { get { return positonItemInput; } }
        private AxisUnitItemManager axisUnitItem;
        public AxisUnitItemManager AxisUnitItem { get { return axisUnitItem; } }

        private PasswordModel password;
        public PasswordModel Password { get { return password; } }

        private PositioningPlanTableFileFormat positioningPlanTableFormat;
        public PositioningPlanTableFileFormat PositioningPlanTableFormat { get { return positioningPlanTableFormat; } }

        // 轴数
        public string ProductAxisNum { get; set; }

        private GlobalVarManager globalVarManager;

        private AddressManager addressManager;

        //Position Plan Table Checker obj
        private PositionPlanTableChecker positionPlanTableChecker;
        
        private VarAddressManager varAddressManager;

        private int POSITIONING_WIZARD_VERSION_0 = 100;
        private int POSITIONING_WIZARD_VERSION_1 = 101;
        private int POSITIONING_WIZARD_VERSION_2 = 102;
        private int POSITIONING_WIZARD_VERSION_END = 103;

        private List<byte> encode = new List<byte>();
        
        private static readonly string mutextName = "PositionPlanTableManager";    // 写file时的mutex名称
        private List<string[]> usedRegisterList = new List<string[]>();
        
        private string tempFilePath = "";

        short M_DEV_BEGIN_ADDR = 10000;

        short I_DEV_BEGIN_ADDR = 20000;
        public event EventHandler Opened;
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public bool IsLoadingPnt = false;

        /// <summary>
        /// 非阻塞讀取isp是否執行完成
        /// </summary>
        private Process LoadZip;

        public PositionPlanTableManager(GlobalVarManager globalVarManager, AddressManager addressManager, VarAddressManager varAddressManager, string tempFilePath)
        {
            positionItem = new PositionItemManager(false);
            positonItemInput = new PositionItemManager(true);
            axisUnitItem = new AxisUnitItemManager();
            password = new PasswordModel();
            password.ProjectModified += PasswordChanged;
            positioningPlanTableFormat = new PositioningPlanTableFileFormat();
            this.globalVarManager = globalVarManager;
            this.addressManager = addressManager;
            this.varAddressManager = varAddressManager;
            positionPlanTableChecker = new PositionPlanTableChecker();
            this.tempFilePath = tempFilePath;
            
            // Set Position Table Modified Check
            PositionItem.AxisList.CollectionChanged += AxisList_CollectionChanged;
            PositionItem.AxisListMuti.CollectionChanged += AxisListMuti_CollectionChanged;
            PositionItem.DoubleAxisList.CollectionChanged += DoubleAxisList_CollectionChanged;
            PositionItem.DoubleAxisCircleList.CollectionChanged += DoubleAxisCircleList_CollectionChanged;
        }

        /// <summary>
        /// 取得Axis的IsPulse屬性
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public OutputMode GetAxisOutput(Axis axis)
        {            
            return AxisUnitItem.AxisDefineList[(int)axis].AxisOutput;
        }

        /// <summary>
        /// 設置Axis的IsPulse屬性
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="outputMode"></param>
        private void SetAxisOutputMode(Axis axis, OutputMode outputMode)
        {
            switch (axis)
            {
                case Axis.Axis1:
                    AxisUnitItem.Axis1Define.AxisOutput = outputMode;
                    break;
                case Axis.Axis2:
                    AxisUnitItem.Axis2Define.AxisOutput = outputMode;
                    break;
                case Axis.Axis3:
                    AxisUnitItem.Axis3Define.AxisOutput = outputMode;
                    break;
                case Axis.Axis4:
                    AxisUnitItem.Axis4Define.AxisOutput = outputMode;
                    break;
                case Axis.Axis5:
                    AxisUnitItem.Axis5Define.AxisOutput = outputMode;
                    break;
                case Axis.Axis6:
                    AxisUnitItem.Axis6Define.AxisOutput = outputMode;
                    break;
            }
        }

        private void SetAxisEnable(Axis axis)
        {
            if (AxisUnitItem.AxisDefineList[(int)axis].UserInputVal != 1
                && AxisUnitItem.AxisDefineList[(int)axis].PLCActPulseNum != 1)
            {
                AxisUnitItem.AxisDefineList[(int)axis].IsEnable = true;
            }
        }

         /// <summary>
        /// Encode
        /// </summary>
        /// <returns></returns>
        public byte[] EncodeForDownload()
        {
            List<byte> buff = new List<byte>();

            //Axis1
            
            if (axisUnitItem.Axis1Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis1Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis1Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis1Define.UserInputUnit, 4));
            

            //Axis2
            
            if (axisUnitItem.Axis2Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis2Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis2Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis2Define.UserInputUnit, 4));
            

            //Axis3
            
            if (axisUnitItem.Axis3Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis3Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis3Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis3Define.UserInputUnit, 4));
            

            //Axis4
            
            if (axisUnitItem.Axis4Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis4Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis4Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis4Define.UserInputUnit, 4));
            


            //Axis5

            if (axisUnitItem.Axis5Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis5Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis5Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis5Define.UserInputUnit, 4));
            

            //Axis6
            
            if (axisUnitItem.Axis6Define.IsEnable)
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis6Define.UserInputVal)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(axisUnitItem.Axis6Define.PLCActPulseNum)));
            }
            else
            {
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
                buff.AddRange(GenOrientationItemData(Convert.ToInt16(1)));
            }
            buff.AddRange(GenOrientationItemData(axisUnitItem.Axis6Define.UserInputUnit, 4));
            

            //Password            
            buff.AddRange(GenOrientationItemData(password.Password, 16));
            
            //Item count and reserved bytes
            buff.AddRange(GenOrientationItemData(Convert.ToInt16(PositionItem.AxisList.Count + PositionItem.AxisListMuti.Count + PositionItem.DoubleAxisList.Count + PositionItem.DoubleAxisCircleList.Count)));
            buff.AddRange(GenOrientationItemData("", 14));
            
            //net sum
            int sumCal = 0;
            foreach (byte uiobj in buff)
            {
                sumCal += uiobj;
            }

            sumCal = ~sumCal + 1;
            buff.AddRange(GenOrientationItemData(sumCal));

            if (PositionItem.AxisList != null)
            {
                foreach (SingleAxis singleAxis in PositionItem.AxisList)
                {
                    buff.AddRange(GenOrientationItemData(singleAxis, axisUnitItem.Axis1Define.AxisOutput, axisUnitItem.Axis2Define.AxisOutput, axisUnitItem.Axis3Define.AxisOutput, axisUnitItem.Axis4Define.AxisOutput, axisUnitItem.Axis5Define.AxisOutput, axisUnitItem.Axis6Define.AxisOutput));
                }
            }

            if (PositionItem.AxisListMuti != null)
            {
                foreach (SingleAxisMutiProcess singleAxisMuti in PositionItem.AxisListMuti)
                {
                    buff.AddRange(GenOrientationItemData(singleAxisMuti, axisUnitItem.Axis1Define.AxisOutput, axisUnitItem.Axis2Define.AxisOutput, axisUnitItem.Axis3Define.AxisOutput, axisUnitItem.Axis4Define.AxisOutput, axisUnitItem.Axis5Define.AxisOutput, axisUnitItem.Axis6Define.AxisOutput));
                }
            }

            if (PositionItem.DoubleAxisList != null)
            {
                foreach (DoubleAxis doubleAxis in PositionItem.DoubleAxisList)
                {
                    buff.AddRange(GenOrientationItemData(doubleAxis, axisUnitItem.Axis1Define.AxisOutput, axisUnitItem.Axis2Define.AxisOutput, axisUnitItem.Axis3Define.AxisOutput, axisUnitItem.Axis4Define.AxisOutput, axisUnitItem.Axis5Define.AxisOutput, axisUnitItem.Axis6Define.AxisOutput));
                }
            }

            if (PositionItem.DoubleAxisCircleList != null)
            {
                foreach (DoubleAxisCircle doubleAxisCercle in PositionItem.DoubleAxisCircleList)
                {
                    buff.AddRange(GenOrientationItemData(doubleAxisCercle, axisUnitItem.Axis1Define.AxisOutput, axisUnitItem.Axis2Define.AxisOutput, axisUnitItem.Axis3Define.AxisOutput, axisUnitItem.Axis4Define.AxisOutput, axisUnitItem.Axis5Define.AxisOutput, axisUnitItem.Axis6Define.AxisOutput));
                }
            }

            encode = buff;
            return buff.ToArray();
        }

        /// <summary>
        /// Decode
        /// </summary>
        /// <returns></returns>
        public void DecodeForUpload(Byte[] byteCode)
        {
            int pos = 0;
            int itemCout = 0;
            int commandLen = byteCode.Length - 84;

            Byte[] tempByte16Array = new Byte[2];
            Byte[] tempByte32Array = new Byte[4];

            UnlockAllAxis();

            //Axis1
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis1Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis1Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis1Define.UserInputVal == 1 && axisUnitItem.Axis1Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis1Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis1Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
			int indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
		    if (indexOfBlank >= 0)
		    {
		        axisUnitItem.Axis1Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
		    }
		    else
		    {
		        axisUnitItem.Axis1Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
		    }
            
            pos += 4;


            

            //Axis2
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis2Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis2Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis2Define.UserInputVal == 1 && axisUnitItem.Axis2Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis2Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis2Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
            indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                axisUnitItem.Axis2Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
            }
            else
            {
                axisUnitItem.Axis2Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
            }

            pos += 4;


            //Axis3
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis3Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis3Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis3Define.UserInputVal == 1 && axisUnitItem.Axis3Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis3Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis3Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
            indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                axisUnitItem.Axis3Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
            }
            else
            {
                axisUnitItem.Axis3Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
            }

            pos += 4;


            //Axis4
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis4Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis4Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis4Define.UserInputVal == 1 && axisUnitItem.Axis4Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis4Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis4Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
            indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                axisUnitItem.Axis4Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
            }
            else
            {
                axisUnitItem.Axis4Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
            }

            pos += 4;


            //Axis5
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis5Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis5Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis5Define.UserInputVal == 1 && axisUnitItem.Axis5Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis5Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis5Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
            indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                axisUnitItem.Axis5Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
            }
            else
            {
                axisUnitItem.Axis5Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
            }

            pos += 4;


            //Axis6
            
            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis6Define.UserInputVal = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            tempByte16Array[0] = byteCode[pos + 1];
            tempByte16Array[1] = byteCode[pos + 0];

            axisUnitItem.Axis6Define.PLCActPulseNum = BitConverter.ToInt16(tempByte16Array, 0);
            pos += 2;

            if (axisUnitItem.Axis6Define.UserInputVal == 1 && axisUnitItem.Axis6Define.PLCActPulseNum == 1)
            {
                axisUnitItem.Axis6Define.IsEnable = false;
            }
            else
            {
                axisUnitItem.Axis6Define.IsEnable = true;
            }

            
            for (int i = 0; i < 4; i++)
            {
                tempByte32Array[i] = byteCode[pos + i];
            }

            //byte32Array
            indexOfBlank = Encoding.UTF8.GetString(tempByte32Array).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                axisUnitItem.Axis6Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array).Substring(0, indexOfBlank);
            }
            else
            {
                axisUnitItem.Axis6Define.UserInputUnit = Encoding.UTF8.GetString(tempByte32Array);
            }

            pos += 4;




            byte[] tempByte16Array2 = new Byte[16];
            for (int i = 0; i < 16; i++)
            {
                tempByte16Array2[i] = byteCode[i + pos];
            }
            //byte16Array
            indexOfBlank = Encoding.Default.GetString(tempByte16Array2).IndexOf('\0');
            if (indexOfBlank >= 0)
            {
                password.Password = Encoding.Default.GetString(tempByte16Array2).Substring(0, indexOfBlank);
            }
            else
            {
                password.Password = Encoding.Default.GetString(tempByte16Array2);
            }

            pos += 16;

            //item的数量
            pos += 2;

            //14bytes预留
            pos += 14;

            //校验位
            pos += 4;

            //清空列表
            ClearList();

            if (byteCode.Length > 84)
            {

                while (commandLen != 0)
                {
                    #region
                    tempByte16Array[0] = byteCode[pos + 2 + 1];
                    tempByte16Array[1] = byteCode[pos + 2 + 0];

                    short commandMode = BitConverter.ToInt16(tempByte16Array, 0);


                    //单轴
                    if (commandMode == 1)
                    {
                        SingleAxis singleAxis = new SingleAxis();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxis.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxis.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;

                        LockAxis(singleAxis.AxisNum);

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxis.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);


                        SetAxisOutputMode(singleAxis.AxisNum, singleAxis.OutPutMode);
                        SetAxisEnable(singleAxis.AxisNum);

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxis.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));
                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (singleAxis.AddressModeChoies == AddressMode.RelativePosition || singleAxis.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)singleAxis.AxisNum].IsEnable)
                            {
                                singleAxis.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)singleAxis.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)singleAxis.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                singleAxis.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }
                        }
                        else
                        {
                            string variable = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxis.GoalPositionString = variable;
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (singleAxis.AddressModeChoies == AddressMode.RelativePosition
                            || singleAxis.AddressModeChoies == AddressMode.AbsolutePosition
                            || singleAxis.AddressModeChoies == AddressMode.RelativePositionAddress
                            || singleAxis.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                        {
                            singleAxis.GoalVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        }
                        else
                        {
                            string variable = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxis.GoalVelocityString = variable;
                        }
                        pos += 4;

                        pos += 2;

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        singleAxis.InitialVelocity = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        if (singleAxis.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || singleAxis.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                        {
                            tempByte16Array[0] = byteCode[pos + 1];
                            tempByte16Array[1] = byteCode[pos + 0];
                            string variable = "D" + BitConverter.ToInt16(tempByte16Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxis.AccelerationTimeString = variable;
                            pos += 2;

                            tempByte16Array[0] = byteCode[pos + 1];
                            tempByte16Array[1] = byteCode[pos + 0];
                            variable = "D" + BitConverter.ToInt16(tempByte16Array, 0).ToString();
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxis.DecelerationTimeString = variable;
                            pos += 2;
                        }
                        else
                        {
                            tempByte16Array[0] = byteCode[pos + 1];
                            tempByte16Array[1] = byteCode[pos + 0];

                            singleAxis.AccelerationTime = BitConverter.ToInt16(tempByte16Array, 0);
                            pos += 2;

                            tempByte16Array[0] = byteCode[pos + 1];
                            tempByte16Array[1] = byteCode[pos + 0];

                            singleAxis.DecelerationTime = BitConverter.ToInt16(tempByte16Array, 0);
                            pos += 2;
                        }
                        pos += 2;

                        pos += 2;

                        pos += 4;


                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];


                        singleAxis.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

					    indexOfBlank =  Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							singleAxis.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        singleAxis.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }
					    
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        singleAxis.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        pos += 8;


                        PositionItem.AxisList.Add(singleAxis);

                        commandLen = commandLen - 52;
                    }

                    //单轴-多过程
                    else if (commandMode == 2)
                    {
                        SingleAxisMutiProcess singleAxisMuti = new SingleAxisMutiProcess();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxisMuti.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxisMuti.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;


                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxisMuti.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);
                        SetAxisOutputMode(singleAxisMuti.AxisNum, singleAxisMuti.OutPutMode);
                        SetAxisEnable(singleAxisMuti.AxisNum);

                        pos += 2;


                        LockAxis(singleAxisMuti.AxisNum);

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        singleAxisMuti.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));


                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (singleAxisMuti.AddressModeChoies == AddressMode.RelativePosition || singleAxisMuti.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)singleAxisMuti.AxisNum].IsEnable)
                            {
                                singleAxisMuti.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)singleAxisMuti.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)singleAxisMuti.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                singleAxisMuti.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }

                        }
                        else
                        {
                            singleAxisMuti.GoalPositionString = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (singleAxisMuti.AddressModeChoies == AddressMode.RelativePosition
                            || singleAxisMuti.AddressModeChoies == AddressMode.AbsolutePosition
                            || singleAxisMuti.AddressModeChoies == AddressMode.RelativePositionAddress
                            || singleAxisMuti.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                        {
                            singleAxisMuti.GoalVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        }
                        else
                        {
                            string variable = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxisMuti.GoalVelocityString = variable;
                        }
                        pos += 4;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        if (singleAxisMuti.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || singleAxisMuti.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                        {
                            string variable = "D" + BitConverter.ToInt16(tempByte16Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            singleAxisMuti.AccelerationDecelerationTimeString = variable;

                        }
                        else
                        {
                            singleAxisMuti.AccelerationDecelerationTime = BitConverter.ToInt16(tempByte16Array, 0);
                        }
                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
                        if (indexOfBlank >= 0)
                        {
                            singleAxisMuti.InterruptSignal = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
                        }
                        else
                        {
                            singleAxisMuti.InterruptSignal = GetCompleteFlag(tempByte16Array);
                        }

                        pos += 2;

                        pos += 4;

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        singleAxisMuti.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

						indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							singleAxisMuti.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        singleAxisMuti.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }
                       
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        singleAxisMuti.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;                        

                        pos += 8;

                        PositionItem.AxisListMuti.Add(singleAxisMuti);

                        commandLen = commandLen - 52;
                    }


                    //双轴定位
                    else if (commandMode == 3)
                    {
                        DoubleAxis doubleAxisX = new DoubleAxis();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisX.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        doubleAxisX.Coordinate = "X";

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisX.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;

                        LockAxis(doubleAxisX.AxisNum);


                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisX.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);
                        SetAxisOutputMode(doubleAxisX.AxisNum, doubleAxisX.OutPutMode);
                        SetAxisEnable(doubleAxisX.AxisNum);

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisX.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));
                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisX.AddressModeChoies == AddressMode.RelativePosition || doubleAxisX.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)doubleAxisX.AxisNum].IsEnable)
                            {
                                doubleAxisX.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)doubleAxisX.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)doubleAxisX.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                doubleAxisX.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }

                        }
                        else
                        {
                            doubleAxisX.GoalPositionString = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisX.AddressModeChoies == AddressMode.RelativePosition
                            || doubleAxisX.AddressModeChoies == AddressMode.AbsolutePosition
                            || doubleAxisX.AddressModeChoies == AddressMode.RelativePositionAddress
                            || doubleAxisX.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                        {
                            doubleAxisX.GoalVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        }
                        else
                        {
                            string variable = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            doubleAxisX.GoalVelocityString = variable;
                        }
                        pos += 4;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        if (doubleAxisX.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || doubleAxisX.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                        {
                            string variable = "D" + BitConverter.ToInt16(tempByte16Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            doubleAxisX.AccelerationDecelerationTimeString = variable;
                        }
                        else
                        {
                            doubleAxisX.AccelerationDecelerationTime = BitConverter.ToInt16(tempByte16Array, 0);
                        }
                        pos += 2;

                        pos += 2;

                        pos += 4;


                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisX.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							doubleAxisX.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        doubleAxisX.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisX.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        pos += 8;

                        PositionItem.DoubleAxisList.Add(doubleAxisX);

                        commandLen = commandLen - 52;


                        //double axis Y
                        DoubleAxis doubleAxisY = new DoubleAxis();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisY.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0) - 1;
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        doubleAxisY.Coordinate = "Y";

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisY.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;

                        LockAxis(doubleAxisY.AxisNum);

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisY.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);
                        SetAxisOutputMode(doubleAxisY.AxisNum, doubleAxisY.OutPutMode);
                        SetAxisEnable(doubleAxisY.AxisNum);

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisY.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));
                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisY.AddressModeChoies == AddressMode.RelativePosition || doubleAxisY.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)doubleAxisY.AxisNum].IsEnable)
                            {
                                doubleAxisY.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)doubleAxisY.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)doubleAxisY.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                doubleAxisY.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }

                        }
                        else
                        {
                            doubleAxisY.GoalPositionString = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        doubleAxisY.GoalVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        pos += 4;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisY.AccelerationDecelerationTime = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        pos += 2;

                        pos += 4;


                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisY.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							doubleAxisY.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        doubleAxisY.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }
                       
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisY.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;


                        pos += 8;

                        doubleAxisY.IsLock = false;     //Y no need lock again

                        PositionItem.DoubleAxisList.Add(doubleAxisY);

                        commandLen = commandLen - 52;
                    }


                    //double axis 繞徑
                    else if (commandMode == 4)
                    {
                        DoubleAxisCircle doubleAxisCircleX = new DoubleAxisCircle();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleX.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        doubleAxisCircleX.Coordinate = "X";

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleX.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;

                        LockAxis(doubleAxisCircleX.AxisNum);

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleX.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);
                        SetAxisOutputMode(doubleAxisCircleX.AxisNum, doubleAxisCircleX.OutPutMode);
                        SetAxisEnable(doubleAxisCircleX.AxisNum);

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleX.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));
                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisCircleX.AddressModeChoies == AddressMode.RelativePosition || doubleAxisCircleX.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)doubleAxisCircleX.AxisNum].IsEnable)
                            {
                                doubleAxisCircleX.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)doubleAxisCircleX.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)doubleAxisCircleX.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                doubleAxisCircleX.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }

                        }
                        else
                        {
                            doubleAxisCircleX.GoalPositionString = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisCircleX.AddressModeChoies == AddressMode.RelativePosition
                            || doubleAxisCircleX.AddressModeChoies == AddressMode.AbsolutePosition
                            || doubleAxisCircleX.AddressModeChoies == AddressMode.RelativePositionAddress
                            || doubleAxisCircleX.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                        {
                            doubleAxisCircleX.TangentialVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        }
                        else
                        {
                            string variable = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                            Tag.Variable tempVariable = null;
                            if (varAddressManager.TryGetVariableByAddress(globalVarManager, variable, addressManager, out tempVariable))
                            {
                                variable = tempVariable.Name;
                            }
                            doubleAxisCircleX.TangentialVelocityString = variable;
                        }
                        pos += 4;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        doubleAxisCircleX.CircleOffset = BitConverter.ToInt32(tempByte32Array, 0);
                        pos += 4;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleX.Direction = (MovingDirection)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleX.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							doubleAxisCircleX.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        doubleAxisCircleX.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }
                      
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleX.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        pos += 8;

                        PositionItem.DoubleAxisCircleList.Add(doubleAxisCircleX);

                        commandLen = commandLen - 52;


                        //DoubleAxisCircleY
                        DoubleAxisCircle doubleAxisCircleY = new DoubleAxisCircle();

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleY.ItemNumber = BitConverter.ToInt16(tempByte16Array, 0) - 1;
                        pos += 2;


                        pos += 2;               //Skip comdmode

                        doubleAxisCircleY.Coordinate = "Y";

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleY.AxisNum = (Axis)(BitConverter.ToInt16(tempByte16Array, 0) - 1);
                        pos += 2;

                        LockAxis(doubleAxisCircleY.AxisNum);
                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleY.OutPutMode = (OutputMode)BitConverter.ToInt16(tempByte16Array, 0);
                        SetAxisOutputMode(doubleAxisCircleY.AxisNum, doubleAxisCircleY.OutPutMode);
                        SetAxisEnable(doubleAxisCircleY.AxisNum);

                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];
                        doubleAxisCircleY.AddressModeChoies = (AddressMode)(BitConverter.ToInt16(tempByte16Array, 0));
                        pos += 2;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        if (doubleAxisCircleY.AddressModeChoies == AddressMode.RelativePosition || doubleAxisCircleY.AddressModeChoies == AddressMode.AbsolutePosition)
                        {

                            if (AxisUnitItem.AxisDefineList[(int)doubleAxisCircleY.AxisNum].IsEnable)
                            {
                                doubleAxisCircleY.GoalPosition = (double)BitConverter.ToInt32(tempByte32Array, 0) * AxisUnitItem.AxisDefineList[(int)doubleAxisCircleY.AxisNum].UserInputVal / AxisUnitItem.AxisDefineList[(int)doubleAxisCircleY.AxisNum].PLCActPulseNum;
                            }
                            else
                            {
                                doubleAxisCircleY.GoalPosition = BitConverter.ToInt32(tempByte32Array, 0);
                            }

                        }
                        else
                        {
                            doubleAxisCircleY.GoalPositionString = "D" + BitConverter.ToInt32(tempByte32Array, 0).ToString();
                        }
                        pos += 4;

                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        doubleAxisCircleY.TangentialVelocity = BitConverter.ToInt32(tempByte32Array, 0);
                        pos += 4;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;

                        pos += 2;


                        tempByte32Array[0] = byteCode[pos + 3];
                        tempByte32Array[1] = byteCode[pos + 2];
                        tempByte32Array[2] = byteCode[pos + 1];
                        tempByte32Array[3] = byteCode[pos + 0];

                        doubleAxisCircleY.CircleOffset = BitConverter.ToInt32(tempByte32Array, 0);
                        pos += 4;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleY.Direction = (MovingDirection)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleY.AfterAction = (ActionEnd)BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        indexOfBlank = Encoding.UTF8.GetString(tempByte16Array).IndexOf('\0');
						if (indexOfBlank >= 0)
						{
							doubleAxisCircleY.CompleteFlag = Encoding.UTF8.GetString(tempByte16Array).Substring(0, indexOfBlank);
						}
					    else
					    {
					        doubleAxisCircleY.CompleteFlag = GetCompleteFlag(tempByte16Array);
					    }
                        
                        pos += 2;

                        tempByte16Array[0] = byteCode[pos + 1];
                        tempByte16Array[1] = byteCode[pos + 0];

                        doubleAxisCircleY.NextStep = BitConverter.ToInt16(tempByte16Array, 0);
                        pos += 2;

                        pos += 8;

                        PositionItem.DoubleAxisCircleList.Add(doubleAxisCircleY);

                        commandLen = commandLen - 52;
                    }

                    #endregion
                }
            }

            if (this.Opened != null)
                this.Opened(this, EventArgs.Empty);
        }

        /// <summary>
        /// 检查Position plan table data是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsPositionTableValid(out List<ErrorMessage> errorMessageList)
        {
            return positionPlanTableChecker.TryDataValid(positionItem, globalVarManager, addressManager, this, out errorMessageList);
        }

        public XDocument SaveOritationToXML()
        {
            return new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement("PositionPlanningTable",
                    new XElement("Unit_Data",
                        new XElement("Axis1",
                            new XAttribute("UserInputValue", axisUnitItem.Axis1Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis1Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis1Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis1Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis1Define.IsEnable.ToString())
                            ),
                        new XElement("Axis2",
                            new XAttribute("UserInputValue", axisUnitItem.Axis2Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis2Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis2Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis2Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis2Define.IsEnable.ToString())
                            ),
                        new XElement("Axis3",
                            new XAttribute("UserInputValue", axisUnitItem.Axis3Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis3Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis3Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis3Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis3Define.IsEnable.ToString())
                            ),
                        new XElement("Axis4",
                            new XAttribute("UserInputValue", axisUnitItem.Axis4Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis4Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis4Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis4Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis4Define.IsEnable.ToString())
                            ),
                        new XElement("Axis5",
                            new XAttribute("UserInputValue", axisUnitItem.Axis5Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis5Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis5Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis5Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis5Define.IsEnable.ToString())
                            ),
                        new XElement("Axis6",
                            new XAttribute("UserInputValue", axisUnitItem.Axis6Define.UserInputVal.ToString()),
                            new XAttribute("PulseValue", axisUnitItem.Axis6Define.PLCActPulseNum.ToString()),
                            new XAttribute("UserInputUnit", axisUnitItem.Axis6Define.UserInputUnit),
                            new XAttribute("Output", axisUnitItem.Axis6Define.AxisOutput.ToString()),
                            new XAttribute("IsEnable", axisUnitItem.Axis6Define.IsEnable.ToString())
                            ),
                        new XElement("Decimal_Number",
                            new XAttribute("DecimalNumber", axisUnitItem.decimalNumber.ToString())
                            )
                        ),
                    new XElement("Password",
                        new XAttribute("UploadPassword", password.Password)
                        ),
                    new XElement("Orientation_Table",
                        new XElement("SingleAxisList", from x in this.positionItem.AxisList
                                                       select new XElement("SingleAxis",
                                                                      new XAttribute("ID", x.ItemNumber),
                                                                      new XAttribute("AxisID", x.AxisNum),
                                                                      new XAttribute("AddressMode", x.AddressModeChoies.ToString().Replace("_Speed","").Replace("_Velocity_ACC_DEC_Time","")),
                                                                      new XAttribute("IsChoseSpeed", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Speed || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ? "true" : "false"),
                                                                      new XAttribute("IsChoseAccDec", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)? "true" : "false"),
                                                                      new XAttribute("ObjPosition", x.GoalPosition),
                                                                      new XAttribute("ObjPositionStr",ConvertVariabletoDWORD(x.GoalPositionString)),
                                                                      new XAttribute("ObjVelocity", x.GoalVelocity),
                                                                      new XAttribute("ObjVelocityStr", ConvertVariabletoDWORD( x.GoalVelocityString)),
                                                                      new XAttribute("StopVelocity", x.InitialVelocity),
                                                                      new XAttribute("AccTime", x.AccelerationTime),
                                                                      new XAttribute("AccTimeStr", ConvertVariabletoWORD(x.AccelerationTimeString)),
                                                                      new XAttribute("DecTime", x.DecelerationTime),
                                                                      new XAttribute("DecTimeStr", ConvertVariabletoWORD(x.DecelerationTimeString)),
                                                                      new XAttribute("FinishAct", x.AfterAction),
                                                                      new XAttribute("CompleteFlag", x.CompleteFlag),
                                                                      new XAttribute("NextID", x.NextStep)
                                                                      )
                                                      ),
                        new XElement("SingleAxisMutiList", from x in this.positionItem.AxisListMuti
                                                           select new XElement("SingleAxisMuti",
                                                                         new XAttribute("ID", x.ItemNumber),
                                                                         new XAttribute("AxisID", x.AxisNum),
                                                                         new XAttribute("AddressMode", x.AddressModeChoies.ToString().Replace("_Speed","").Replace("_Velocity_ACC_DEC_Time","")),
                                                                         new XAttribute("IsChoseSpeed", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Speed || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ? "true" : "false"),
                                                                         new XAttribute("IsChoseAccDec", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) ? "true" : "false"),
                                                                         new XAttribute("ObjPosition", x.GoalPosition),
                                                                         new XAttribute("ObjPositionStr", ConvertVariabletoDWORD(x.GoalPositionString)),
                                                                         new XAttribute("ObjVelocity", x.GoalVelocity),
                                                                         new XAttribute("ObjVelocityStr", ConvertVariabletoDWORD(x.GoalVelocityString)),
                                                                         new XAttribute("IntervalAccDecTime", x.AccelerationDecelerationTime),
                                                                         new XAttribute("IntervalAccDecTimeStr", ConvertVariabletoWORD(x.AccelerationDecelerationTimeString)),
                                                                         new XAttribute("InterruptSignal", x.InterruptSignal),
                                                                         new XAttribute("FinishAct", x.AfterAction),
                                                                         new XAttribute("CompleteFlag", x.CompleteFlag),
                                                                         new XAttribute("NextID", x.NextStep)
                                                                         )
                                                          ),
                                                                      new XElement("DoubleAxisList", from x in this.positionItem.DoubleAxisList
                                                                                                     select new XElement("DoubleAxis",
                                                                                                                          new XAttribute("ID", x.ItemNumber),
                                                                                                                          new XAttribute("Coordinate", x.Coordinate),
                                                                                                                          new XAttribute("AxisID", x.AxisNum),
                                                                                                                          new XAttribute("AddressMode", x.AddressModeChoies.ToString().Replace("_Speed","").Replace("_Velocity_ACC_DEC_Time","")),
                                                                                                                          new XAttribute("IsChoseSpeed", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Speed || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ? "true" : "false"),
                                                                                                                          new XAttribute("IsChoseAccDec", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) ? "true" : "false"),
                                                                                                                          new XAttribute("ObjPosition", x.GoalPosition),
                                                                                                                          new XAttribute("ObjPositionStr", ConvertVariabletoDWORD(x.GoalPositionString)),
                                                                                                                          new XAttribute("ObjVelocity", x.GoalVelocity),
                                                                                                                          new XAttribute("ObjVelocityStr", ConvertVariabletoDWORD(x.GoalVelocityString)),
                                                                                                                          new XAttribute("AccDecTime", x.AccelerationDecelerationTime),
                                                                                                                          new XAttribute("AccDecTimeStr", ConvertVariabletoWORD(x.AccelerationDecelerationTimeString)),
                                                                                                                          new XAttribute("FinishAct", x.AfterAction),
                                                                                                                          new XAttribute("CompleteFlag", x.CompleteFlag),
                                                                                                                          new XAttribute("NextID", x.NextStep)
                                                                                                                          )
                                                                            ),
                                                                      new XElement("DoubleAxisCircleList", from x in this.positionItem.DoubleAxisCircleList
                                                                                                           select new XElement("DoubleAxisCircle", new XAttribute("ID", x.ItemNumber),
                                                                                                                                new XAttribute("Coordinate", x.Coordinate),
                                                                                                                                new XAttribute("AxisID", x.AxisNum),
                                                                                                                                new XAttribute("AddressMode", x.AddressModeChoies.ToString().Replace("_Speed","").Replace("_Velocity_ACC_DEC_Time","")),
                                                                                                                                new XAttribute("IsChoseSpeed", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Speed || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ? "true" : "false"),
                                                                                                                                new XAttribute("IsChoseAccDec", (x.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time || x.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) ? "true" : "false"),
                                                                                                                                new XAttribute("ObjPosition", x.GoalPosition),
                                                                                                                                new XAttribute("ObjPositionStr", ConvertVariabletoDWORD(x.GoalPositionString)),
                                                                                                                                new XAttribute("ObjVelocity", x.TangentialVelocity),
                                                                                                                                new XAttribute("ObjVelocityStr", ConvertVariabletoDWORD(x.TangentialVelocityString)),
                                                                                                                                new XAttribute("CenterOffset", x.CircleOffset),
                                                                                                                                new XAttribute("MovingDirection", x.Direction),
                                                                                                                                new XAttribute("FinishAct", x.AfterAction),
                                                                                                                                new XAttribute("CompleteFlag", x.CompleteFlag),
                                                                                                                                new XAttribute("NextID", x.NextStep)
                                                                                                                                )
                                                                            )
                                                              )
                    ));
        }

        /// <summary>
        /// load
        /// </summary>
        public void LoadFile(XDocument document)
        {
            if (document == null)
                return;

            IsLoadingPnt = true;

            //axis1保存信息
            foreach (XElement element1 in document.Descendants("Axis1"))
            { 
                axisUnitItem.Axis1Define.UserInputVal = Convert.ToInt32(element1.Attribute("UserInputValue").Value);
                axisUnitItem.Axis1Define.PLCActPulseNum = Convert.ToInt32(element1.Attribute("PulseValue").Value);
                axisUnitItem.Axis1Define.UserInputUnit = element1.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis1Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element1.Attribute("Output").Value);
                axisUnitItem.Axis1Define.IsEnable = Convert.ToBoolean(element1.Attribute("IsEnable").Value);
            }

            //axis2保存信息
            foreach (XElement element2 in document.Descendants("Axis2"))
            { 
                axisUnitItem.Axis2Define.UserInputVal = Convert.ToInt32(element2.Attribute("UserInputValue").Value);
                axisUnitItem.Axis2Define.PLCActPulseNum = Convert.ToInt32(element2.Attribute("PulseValue").Value);
                axisUnitItem.Axis2Define.UserInputUnit = element2.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis2Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element2.Attribute("Output").Value);
                axisUnitItem.Axis2Define.IsEnable = Convert.ToBoolean(element2.Attribute("IsEnable").Value);
            }

            //axis3保存信息
            foreach (XElement element3 in document.Descendants("Axis3"))
            { 
                axisUnitItem.Axis3Define.UserInputVal = Convert.ToInt32(element3.Attribute("UserInputValue").Value);
                axisUnitItem.Axis3Define.PLCActPulseNum = Convert.ToInt32(element3.Attribute("PulseValue").Value);
                axisUnitItem.Axis3Define.UserInputUnit = element3.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis3Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element3.Attribute("Output").Value);
                axisUnitItem.Axis3Define.IsEnable = Convert.ToBoolean(element3.Attribute("IsEnable").Value);
            }

            //axis4保存信息
            foreach (XElement element4 in document.Descendants("Axis4"))
            { 
                axisUnitItem.Axis4Define.UserInputVal = Convert.ToInt32(element4.Attribute("UserInputValue").Value);
                axisUnitItem.Axis4Define.PLCActPulseNum = Convert.ToInt32(element4.Attribute("PulseValue").Value);
                axisUnitItem.Axis4Define.UserInputUnit = element4.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis4Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element4.Attribute("Output").Value);
                axisUnitItem.Axis4Define.IsEnable = Convert.ToBoolean(element4.Attribute("IsEnable").Value);
            }

            //axis5保存信息
            foreach (XElement element5 in document.Descendants("Axis5"))
            { 
                axisUnitItem.Axis5Define.UserInputVal = Convert.ToInt32(element5.Attribute("UserInputValue").Value);
                axisUnitItem.Axis5Define.PLCActPulseNum = Convert.ToInt32(element5.Attribute("PulseValue").Value);
                axisUnitItem.Axis5Define.UserInputUnit = element5.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis5Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element5.Attribute("Output").Value);
                axisUnitItem.Axis5Define.IsEnable = Convert.ToBoolean(element5.Attribute("IsEnable").Value);
            }

            //axis6保存信息
            foreach (XElement element6 in document.Descendants("Axis6"))
            { 
                axisUnitItem.Axis6Define.UserInputVal = Convert.ToInt32(element6.Attribute("UserInputValue").Value);
                axisUnitItem.Axis6Define.PLCActPulseNum = Convert.ToInt32(element6.Attribute("PulseValue").Value);
                axisUnitItem.Axis6Define.UserInputUnit = element6.Attribute("UserInputUnit").Value;
                axisUnitItem.Axis6Define.AxisOutput = (OutputMode)Enum.Parse(typeof(OutputMode), element6.Attribute("Output").Value);
                axisUnitItem.Axis6Define.IsEnable = Convert.ToBoolean(element6.Attribute("IsEnable").Value);
            }

            foreach (XElement element in document.Descendants("Decimal_Number"))
            {
                axisUnitItem.decimalNumber = (AfterDecimalPointNum)Enum.Parse(typeof(AfterDecimalPointNum), element.Attribute("DecimalNumber").Value);
            }

            foreach (XElement element in document.Descendants("Password"))
            {
                password.Password = element.Attribute("UploadPassword").Value;
            }


            ClearList();

            IEnumerable<XElement> soi = document.Descendants("SingleAxis");
            //#轴锁定
            UnlockAllAxis();
            foreach (var item in soi)
            {
                SingleAxis sal = new SingleAxis();
                sal.ItemNumber = Convert.ToInt32(item.Attribute("ID").Value);
                sal.AxisNum = (Axis)Enum.Parse(typeof(Axis), item.Attribute("AxisID").Value);

                //#文本清空
                sal.SetNullText();

                LockAxis(sal.AxisNum);

                sal.OutPutMode = axisUnitItem.AxisDefineList[(int)sal.AxisNum].AxisOutput;     //#AxisOutput已经读文件
                sal.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value);

                if (item.Attribute("IsChoseSpeed")?.Value.Equals("true") ?? false)
                {
                    sal.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value+ "_Speed");
                }

                if (item.Attribute("IsChoseAccDec")?.Value.Equals("true") ?? false)
                {
                    sal.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Velocity_ACC_DEC_Time");
                }

                sal.GoalPosition = Convert.ToDouble(item.Attribute("ObjPosition")?.Value);
                if (item.Attribute("ObjPositionStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjPositionStr")?.Value, globalVarManager, addressManager))
                    {
                        sal.GoalPositionString = item.Attribute("ObjPositionStr")?.Value;
                    }
                }
                sal.GoalVelocity = Convert.ToInt32(item.Attribute("ObjVelocity")?.Value);
                if (item.Attribute("ObjVelocityStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjVelocityStr")?.Value, globalVarManager, addressManager))
                    {
                        sal.GoalVelocityString = item.Attribute("ObjVelocityStr")?.Value;
                    }
                }
                sal.InitialVelocity = Convert.ToInt32(item.Attribute("StopVelocity")?.Value);
                sal.AccelerationTime = Convert.ToInt32(item.Attribute("AccTime")?.Value);
                if (item.Attribute("AccTimeStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.Attribute("AccTimeStr").Value, globalVarManager, addressManager))
                    {
                        sal.AccelerationTimeString = item.Attribute("AccTimeStr")?.Value;
                    }
                }

                sal.DecelerationTime = Convert.ToInt32(item.Attribute("DecTime")?.Value);
                if (item.Attribute("DecTimeStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.Attribute("DecTimeStr").Value, globalVarManager, addressManager))
                    {
                        sal.DecelerationTimeString = item.Attribute("DecTimeStr")?.Value;
                    }
                }
                sal.AfterAction = (ActionEnd)Enum.Parse(typeof(ActionEnd), item.Attribute("FinishAct").Value);
                sal.CompleteFlag = item.Attribute("CompleteFlag").Value;
                sal.NextStep = Convert.ToInt32(item.Attribute("NextID").Value);
                PositionItem.AxisList.Add(sal);
            }



            IEnumerable<XElement> smi = document.Descendants("SingleAxisMuti");
            foreach (var item in smi)
            {
                SingleAxisMutiProcess smpObj = new SingleAxisMutiProcess();
                smpObj.ItemNumber = Convert.ToInt32(item.Attribute("ID").Value);
                smpObj.AxisNum = (Axis)Enum.Parse(typeof(Axis), item.Attribute("AxisID").Value);
                //文本清空
                smpObj.SetNullText();

                LockAxis(smpObj.AxisNum);
                smpObj.OutPutMode = axisUnitItem.AxisDefineList[(int)smpObj.AxisNum].AxisOutput;     //#AxisOutput已经读文件
                smpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode").Value);
                if (item.Attribute("IsChoseSpeed")?.Value.Equals("true") ?? false)
                {
                    smpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Speed");
                }

                if (item.Attribute("IsChoseAccDec")?.Value.Equals("true") ?? false)
                {
                    smpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Velocity_ACC_DEC_Time");
                }

                smpObj.GoalPosition = Convert.ToDouble(item.Attribute("ObjPosition")?.Value);
                if (item.Attribute("ObjPositionStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjPositionStr").Value, globalVarManager, addressManager))
                    {
                        smpObj.GoalPositionString = item.Attribute("ObjPositionStr")?.Value;
                    }
                }
                smpObj.GoalVelocity = Convert.ToInt32(item.Attribute("ObjVelocity")?.Value);
                if (item.Attribute("ObjVelocityStr")?.Value != null)
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjVelocityStr")?.Value, globalVarManager, addressManager))
                    {
                        smpObj.GoalVelocityString = item.Attribute("ObjVelocityStr")?.Value;
                    }
                }


                smpObj.AccelerationDecelerationTime = Convert.ToInt32(item.Attribute("IntervalAccDecTime")?.Value);
                if (item.Attribute("IntervalAccDecTimeStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.Attribute("IntervalAccDecTimeStr").Value, globalVarManager, addressManager))
                    {
                        smpObj.AccelerationDecelerationTimeString = item.Attribute("IntervalAccDecTimeStr")?.Value;
                    }
                }

                smpObj.InterruptSignal = item.Attribute("InterruptSignal").Value;
                smpObj.AfterAction = (ActionEnd)Enum.Parse(typeof(ActionEnd), item.Attribute("FinishAct").Value);
                smpObj.CompleteFlag = item.Attribute("CompleteFlag").Value;
                smpObj.NextStep = Convert.ToInt32(item.Attribute("NextID").Value);

                PositionItem.AxisListMuti.Add(smpObj);
            }


            IEnumerable<XElement> dal = document.Descendants("DoubleAxis");
            foreach (var item in dal)
            {
                DoubleAxis dspObj = new DoubleAxis();
                dspObj.ItemNumber = Convert.ToInt32(item.Attribute("ID").Value);
                dspObj.AxisNum = (Axis)Enum.Parse(typeof(Axis), item.Attribute("AxisID").Value);

                //#文本清空
                dspObj.SetNullText();

                LockAxis(dspObj.AxisNum);
                dspObj.OutPutMode = axisUnitItem.AxisDefineList[(int)dspObj.AxisNum].AxisOutput;     //#AxisOutput已经读文件
                dspObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode").Value);
                if (item.Attribute("IsChoseSpeed")?.Value.Equals("true") ?? false)
                {
                    dspObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Speed");
                }

                if (item.Attribute("IsChoseAccDec")?.Value.Equals("true") ?? false)
                {
                    dspObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Velocity_ACC_DEC_Time");
                }

                dspObj.GoalPosition = Convert.ToDouble(item.Attribute("ObjPosition").Value);
                if (item.Attribute("ObjPositionStr")?.Value != null)
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjPositionStr").Value, globalVarManager, addressManager))
                    {
                        dspObj.GoalPositionString = item.Attribute("ObjPositionStr")?.Value;
                    }
                }

                dspObj.GoalVelocity = Convert.ToInt32(item.Attribute("ObjVelocity").Value);
                if (item.Attribute("ObjVelocityStr")?.Value != null)
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjVelocityStr").Value, globalVarManager, addressManager))
                    {
                        dspObj.GoalVelocityString = item.Attribute("ObjVelocityStr")?.Value;
                    }
                }

                dspObj.AccelerationDecelerationTime = Convert.ToInt32(item.Attribute("AccDecTime").Value);
                if (item.Attribute("AccDecTimeStr")?.Value != null)  //Version #0 No this element
                {
                    if (!PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.Attribute("AccDecTimeStr").Value, globalVarManager, addressManager))
                    {
                        dspObj.AccelerationDecelerationTimeString = item.Attribute("AccDecTimeStr")?.Value;
                    }
                }

                dspObj.AfterAction = (ActionEnd)Enum.Parse(typeof(ActionEnd), item.Attribute("FinishAct").Value);
                dspObj.CompleteFlag = item.Attribute("CompleteFlag").Value;
                dspObj.NextStep = Convert.ToInt32(item.Attribute("NextID").Value);
                dspObj.Coordinate = item.Attribute("Coordinate").Value;

                PositionItem.DoubleAxisList.Add(dspObj);
            }


            IEnumerable<XElement> dac = document.Descendants("DoubleAxisCircle");
            foreach (var item in dac)
            {
                DoubleAxisCircle dcpObj = new DoubleAxisCircle();
                dcpObj.ItemNumber = Convert.ToInt32(item.Attribute("ID").Value);
                dcpObj.AxisNum = (Axis)Enum.Parse(typeof(Axis), item.Attribute("AxisID").Value);

                //#文本清空
                dcpObj.SetNullText();

                LockAxis(dcpObj.AxisNum);
                dcpObj.OutPutMode = axisUnitItem.AxisDefineList[(int)dcpObj.AxisNum].AxisOutput;     //#AxisOutput已经读文件
                dcpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode").Value);
                if (item.Attribute("IsChoseSpeed")?.Value.Equals("true") ?? false)
                {
                    dcpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Speed");
                }

                if (item.Attribute("IsChoseAccDec")?.Value.Equals("true") ?? false)
                {
                    dcpObj.AddressModeChoies = (AddressMode)Enum.Parse(typeof(AddressMode), item.Attribute("AddressMode")?.Value + "_Velocity_ACC_DEC_Time");
                }

                dcpObj.GoalPosition = Convert.ToDouble(item.Attribute("ObjPosition").Value);
                if (item.Attribute("ObjPositionStr")?.Value != null)
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjPositionStr").Value, globalVarManager, addressManager))
                    {
                        dcpObj.GoalPositionString = item.Attribute("ObjPositionStr")?.Value;
                    }
                }

                dcpObj.TangentialVelocity = Convert.ToInt32(item.Attribute("ObjVelocity").Value);
                if (item.Attribute("ObjVelocityStr")?.Value != null)
                {
                    if (!PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.Attribute("ObjVelocityStr").Value, globalVarManager, addressManager))
                    {
                        dcpObj.TangentialVelocityString = item.Attribute("ObjVelocityStr")?.Value;
                    }
                }
                
                dcpObj.CircleOffset = Convert.ToInt32(item.Attribute("CenterOffset").Value);
                dcpObj.Direction = (MovingDirection)Enum.Parse(typeof(MovingDirection), item.Attribute("MovingDirection").Value);
                dcpObj.AfterAction = (ActionEnd)Enum.Parse(typeof(ActionEnd), item.Attribute("FinishAct").Value);
                dcpObj.CompleteFlag = item.Attribute("CompleteFlag").Value;
                dcpObj.NextStep = Convert.ToInt32(item.Attribute("NextID").Value);
                dcpObj.Coordinate = item.Attribute("Coordinate").Value;

                PositionItem.DoubleAxisCircleList.Add(dcpObj);
            }

            if (this.Opened != null)
                this.Opened(this, EventArgs.Empty);

            IsLoadingPnt = false;
        }

        private string ConvertVariabletoDWORD(string inputString)
        {
            string output = inputString;

            Tag.Variable tempregister;
            if (globalVarManager.TryGetVariableByName(output, out tempregister))
            {
                if (tempregister.Address != string.Empty)
                {
                    if ((tempregister.Address.Substring(0, 1).ToLower() == "d" && tempregister.Address.IndexOf(".") == -1 && tempregister.DataType.ToString() == "DWORD" )
                        ||(tempregister.Address.Substring(0, 1).ToLower() == "d" && tempregister.Address.IndexOf(".") == -1 && tempregister.DataType.ToString() == "DINT"))
                    {
                        output = tempregister.Address;
                    }
                }
            }
            return output;
        }

        private string ConvertVariabletoWORD(string inputString)
        {
            string output = inputString;

            Tag.Variable tempregister;
            if (globalVarManager.TryGetVariableByName(output, out tempregister))
            {
                if (tempregister.Address != string.Empty)
                {
                    if ((tempregister.Address.Substring(0, 1).ToLower() == "d" && tempregister.Address.IndexOf(".") == -1 && tempregister.DataType.ToString() == "WORD")
                        || (tempregister.Address.Substring(0, 1).ToLower() == "d" && tempregister.Address.IndexOf(".") == -1 && tempregister.DataType.ToString() == "INT"))
                    {
                        output = tempregister.Address;
                    }
                }
            }
            return output;
        }

        private bool IsDWORDType(string inputString, out PelreLin.DranoVel.Tag.Variable register)
        {

            if (varAddressManager.TryGetVariableByAddress(globalVarManager, inputString, addressManager, out register))
            {
                if (register.Address != string.Empty)
                {
                    if ((register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DWORD")
                        || (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DINT"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsWORDType(string inputString, out PelreLin.DranoVel.Tag.Variable register)
        {
            if (varAddressManager.TryGetVariableByAddress(globalVarManager, inputString, addressManager, out register))
            {
                if (register.Address != string.Empty)
                {
                    if ((register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "WORD")
                        || (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "INT"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void LoadIspFile(string fileName)
        {
            using (Mutex mut = new Mutex(false, mutextName))
            {
                try
                {
                    if (mut.WaitOne())
                    {
                        Byte[] buffer = File.ReadAllBytes(fileName);
                        if (buffer == null || buffer.Length < 256)
                            return;

                        Byte[] buffer4 = new byte[4];

                        positioningPlanTableFormat.PositioningPlanTableFileID[0] = Convert.ToChar(buffer[0]);
                        positioningPlanTableFormat.PositioningPlanTableFileID[1] = Convert.ToChar(buffer[1]);
                        positioningPlanTableFormat.PositioningPlanTableFileID[2] = Convert.ToChar(buffer[2]);
                        positioningPlanTableFormat.PositioningPlanTableFileID[3] = Convert.ToChar(buffer[3]);

                        Array.ConstrainedCopy(buffer, 4, positioningPlanTableFormat.Reserve1, 0, 8);

                        Array.ConstrainedCopy(buffer, 12, buffer4, 0, 4);
                        positioningPlanTableFormat.FileChkSum = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 16, buffer4, 0, 4);
                        positioningPlanTableFormat.FileVersion = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 20, buffer4, 0, 4);
                        positioningPlanTableFormat.ModelName = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 24, buffer4, 0, 4);
                        positioningPlanTableFormat.Year = BitConverter.ToUInt16(buffer4, 0);
                        positioningPlanTableFormat.Month = Convert.ToByte(buffer[26]);
                        positioningPlanTableFormat.Day = Convert.ToByte(buffer[27]);

                        Array.ConstrainedCopy(buffer, 28, positioningPlanTableFormat.Reserve2, 0, 211);

                        positioningPlanTableFormat.IsFromDupFile = Convert.ToByte(buffer[239]);

                        Array.ConstrainedCopy(buffer, 240, buffer4, 0, 4);
                        positioningPlanTableFormat.CommBufInFlashSize = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 244, buffer4, 0, 4);
                        positioningPlanTableFormat.CommBufInFlashBegAddr = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 248, buffer4, 0, 4);
                        positioningPlanTableFormat.SourceFileSize = BitConverter.ToUInt32(buffer4, 0);

                        Array.ConstrainedCopy(buffer, 252, buffer4, 0, 4);
                        positioningPlanTableFormat.BegAddr = BitConverter.ToUInt32(buffer4, 0);

                        if (!IsPositioningWizardVerionIllegal(positioningPlanTableFormat.FileVersion))  //checkversion
                            return;

                        if (positioningPlanTableFormat.PositioningPlanTableFileID[0] == 'P' && positioningPlanTableFormat.PositioningPlanTableFileID[1] == 'N' && positioningPlanTableFormat.PositioningPlanTableFileID[2] == 'T')
                        {
                            if (PositioningPlanTableFormat.SourceFileSize != 0)
                            {
                                if ((ulong)positioningPlanTableFormat.BegAddr + (ulong)positioningPlanTableFormat.SourceFileSize > (ulong)buffer.Length)
                                    return;

                                byte[] sourceFile = new byte[PositioningPlanTableFormat.SourceFileSize];
                                Array.ConstrainedCopy(buffer, Convert.ToInt32(positioningPlanTableFormat.BegAddr), sourceFile, 0, Convert.ToInt32(positioningPlanTableFormat.SourceFileSize));

                                File.WriteAllBytes(tempFilePath+"\\WriteLines.txt", sourceFile);

                                string inputPath = tempFilePath + "\\WriteLines.txt";
                                string outputPath = tempFilePath + "\\Out.txt";
                                string cmd = "PositioningPlanTable";
                                var processinfo = new System.Diagnostics.ProcessStartInfo("UnZipISPFile\\UnZip.exe");
                                processinfo.Arguments = "\"" + inputPath + "\" \"" + outputPath + "\" \""+ cmd + "\"";

                                LoadZip = new System.Diagnostics.Process { StartInfo = processinfo };
                                LoadZip.EnableRaisingEvents = true;
                                LoadZip.Exited += new EventHandler(LoadZip_Exited);
                                LoadZip.Start();
                                return;
                            }

                            if (PositioningPlanTableFormat.CommBufInFlashSize != 0)
                            {
                                SetAxisOutputFromPositioningItem();
                            }
                        }
                    }
                }
                finally
                {
                    mut.ReleaseMutex();
                }
            }
        }

        private void LoadZip_Exited(object sender, EventArgs e)
        {
            LoadOritationFromStrings(tempFilePath + "\\Out.txt");

            LoadZip.Close();
            LoadZip = null;
        }

        private void LoadOritationFromStrings(string loadList)
        {
            LoadPntFile pntFile = new LoadPntFile(loadList, globalVarManager, addressManager, varAddressManager);

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                IspTransferDesigner(pntFile);
            }));
        }

        public void IspTransferDesigner(LoadPntFile old)
        {
            axisUnitItem.Axis1Define.UserInputVal = old.UserInputValue[0];
            axisUnitItem.Axis2Define.UserInputVal = old.UserInputValue[1];
            axisUnitItem.Axis3Define.UserInputVal = old.UserInputValue[2];
            axisUnitItem.Axis4Define.UserInputVal = old.UserInputValue[3];
            axisUnitItem.Axis5Define.UserInputVal = old.UserInputValue[4];
            axisUnitItem.Axis6Define.UserInputVal = old.UserInputValue[5];

            axisUnitItem.Axis1Define.UserInputUnit = old.UserInputUnit[0];
            axisUnitItem.Axis2Define.UserInputUnit = old.UserInputUnit[1];
            axisUnitItem.Axis3Define.UserInputUnit = old.UserInputUnit[2];
            axisUnitItem.Axis4Define.UserInputUnit = old.UserInputUnit[3];
            axisUnitItem.Axis5Define.UserInputUnit = old.UserInputUnit[4];
            axisUnitItem.Axis6Define.UserInputUnit = old.UserInputUnit[5];

            axisUnitItem.Axis1Define.AxisOutput = (OutputMode)old.Output[0];
            axisUnitItem.Axis2Define.AxisOutput = (OutputMode)old.Output[1];
            axisUnitItem.Axis3Define.AxisOutput = (OutputMode)old.Output[2];
            axisUnitItem.Axis4Define.AxisOutput = (OutputMode)old.Output[3];
            axisUnitItem.Axis5Define.AxisOutput = (OutputMode)old.Output[4];
            axisUnitItem.Axis6Define.AxisOutput = (OutputMode)old.Output[5];

            axisUnitItem.Axis1Define.PLCActPulseNum = old.PulseValue[0];
            axisUnitItem.Axis2Define.PLCActPulseNum = old.PulseValue[1];
            axisUnitItem.Axis3Define.PLCActPulseNum = old.PulseValue[2];
            axisUnitItem.Axis4Define.PLCActPulseNum = old.PulseValue[3];
            axisUnitItem.Axis5Define.PLCActPulseNum = old.PulseValue[4];
            axisUnitItem.Axis6Define.PLCActPulseNum = old.PulseValue[5];

            axisUnitItem.Axis1Define.IsEnable = old.IsEnable[0];
            axisUnitItem.Axis2Define.IsEnable = old.IsEnable[1];
            axisUnitItem.Axis3Define.IsEnable = old.IsEnable[2];
            axisUnitItem.Axis4Define.IsEnable = old.IsEnable[3];
            axisUnitItem.Axis5Define.IsEnable = old.IsEnable[4];
            axisUnitItem.Axis6Define.IsEnable = old.IsEnable[5];

            axisUnitItem.decimalNumber = (AfterDecimalPointNum)old.Decimal_Number;
            password.Password = old.UploadPassword;

            ClearList();

            for (int i = 0; i < 200; i++)
            {
                if (old.positionItem[i].IsUsed == 1)
                {
                    var axisCtrlMod = old.positionItem[i].AxisCtrlMod;
                    if (axisCtrlMod < 1 || axisCtrlMod > 4)
                    {
                        // 未知模式：接续前一笔双轴定位，否则视为圆弧Y轴
                        if (old.positionItem[i - 1].AxisCtrlMod == 3)
                        {
                            axisCtrlMod = 3;
                        }
                        else
                        {
                            coordinateIsX = false;
                            axisCtrlMod = 4;
                        }
                    }

                    switch (axisCtrlMod)
                    {
                        case 1:
                            SingleAxis singleaxis = new SingleAxis();
                            singleaxis.ItemNumber = Convert.ToInt32(old.positionItem[i].IDStr);
                            singleaxis.AxisNum = (Axis)old.positionItem[i].AxisID;
                            singleaxis.OutPutMode = axisUnitItem.AxisDefineList[(int)singleaxis.AxisNum].AxisOutput;

                            singleaxis.AddressModeChoies = (AddressMode)old.positionItem[i].AddressMode;

                            singleaxis.GoalPosition = Convert.ToDouble(old.positionItem[i].ObjPosition);
                            if(old.positionItem[i].ObjPositionString != null)
                            singleaxis.GoalPositionString = old.positionItem[i].ObjPositionString;

                            singleaxis.GoalVelocity = Convert.ToInt32(old.positionItem[i].ObjVelocity);
                            if (old.positionItem[i].ObjVelocityString != null)
                            singleaxis.GoalVelocityString = old.positionItem[i].ObjVelocityString;

                            singleaxis.InitialVelocity = Convert.ToInt32(old.positionItem[i].StopVelocity);
                            singleaxis.AccelerationTime = Convert.ToInt32(old.positionItem[i].AccTime);
                            if(old.positionItem[i].AccelerationTimeString != null)
                            singleaxis.AccelerationTimeString = old.positionItem[i].AccelerationTimeString;

                            singleaxis.DecelerationTime = Convert.ToInt32(old.positionItem[i].DecTime);
                            if(old.positionItem[i].DecelerationTimeString != null)
                            singleaxis.DecelerationTimeString = old.positionItem[i].DecelerationTimeString;

                            singleaxis.AfterAction = (ActionEnd)old.positionItem[i].FinishAct;
                            singleaxis.NextStep = Convert.ToInt32(old.positionItem[i].NextID);
                            singleaxis.CompleteFlag = old.positionItem[i].Device;
                            positionItem.AxisList.Add(singleaxis);
                            break;
                        case 2:
                            SingleAxisMutiProcess singleaxismuti = new SingleAxisMutiProcess();
                            singleaxismuti.ItemNumber = Convert.ToInt32(old.positionItem[i].IDStr);
                            singleaxismuti.AxisNum = (Axis)old.positionItem[i].AxisID;
                            singleaxismuti.OutPutMode = axisUnitItem.AxisDefineList[(int)singleaxismuti.AxisNum].AxisOutput;

                            singleaxismuti.AddressModeChoies = (AddressMode)old.positionItem[i].AddressMode;

                            singleaxismuti.GoalPosition = Convert.ToDouble(old.positionItem[i].ObjPosition);
                            if(old.positionItem[i].ObjPositionString != null)
                            singleaxismuti.GoalPositionString = old.positionItem[i].ObjPositionString;

                            singleaxismuti.GoalVelocity = Convert.ToInt32(old.positionItem[i].ObjVelocity);
                            if (old.positionItem[i].ObjVelocityString != null)
                            singleaxismuti.GoalVelocityString = old.positionItem[i].ObjVelocityString;

                            singleaxismuti.AccelerationDecelerationTime = Convert.ToInt32(old.positionItem[i].IntervalAccDecTime);
                            if(old.positionItem[i].AccelerationDecelerationTimeString != null)
                            singleaxismuti.AccelerationDecelerationTimeString = old.positionItem[i].AccelerationDecelerationTimeString;

                            singleaxismuti.AfterAction = (ActionEnd)old.positionItem[i].FinishAct;
                            singleaxismuti.NextStep = Convert.ToInt32(old.positionItem[i].NextID);
                            singleaxismuti.CompleteFlag = old.positionItem[i].Device;
                            singleaxismuti.InterruptSignal = old.positionItem[i].ConditionDevice;
                            positionItem.AxisListMuti.Add(singleaxismuti);
                            break;
                        case 3:
                            DoubleAxis doubleaxis = new DoubleAxis();
                            doubleaxis.ItemNumber = Convert.ToInt32(old.positionItem[i].IDStr);
                            doubleaxis.AxisNum = (Axis)old.positionItem[i].AxisID;
                            doubleaxis.OutPutMode = axisUnitItem.AxisDefineList[(int)doubleaxis.AxisNum].AxisOutput;

                            doubleaxis.AddressModeChoies = (AddressMode)old.positionItem[i].AddressMode;

                            doubleaxis.GoalPosition = Convert.ToDouble(old.positionItem[i].ObjPosition);
                            if (old.positionItem[i].ObjPositionString != null)
                            doubleaxis.GoalPositionString = old.positionItem[i].ObjPositionString;

                            doubleaxis.GoalVelocity = Convert.ToInt32(old.positionItem[i].ObjVelocity);
                            if (old.positionItem[i].ObjVelocityString != null)
                            doubleaxis.GoalVelocityString = old.positionItem[i].ObjVelocityString;

                            doubleaxis.AccelerationDecelerationTime = Convert.ToInt32(old.positionItem[i].AccDecTime);
                            if(old.positionItem[i].AccelerationDecelerationTimeString != null)
                            doubleaxis.AccelerationDecelerationTimeString = old.positionItem[i].AccelerationDecelerationTimeString;

                            doubleaxis.AfterAction = (ActionEnd)old.positionItem[i].FinishAct;
                            doubleaxis.NextStep = Convert.ToInt32(old.positionItem[i].NextID);
                            doubleaxis.CompleteFlag = old.positionItem[i].Device;

                            if (coordinateIsX)
                            {
                                doubleaxis.Coordinate = "X";
                                coordinateIsX = false;
                            }
                            else
                            {
                                doubleaxis.Coordinate = "Y";
                                coordinateIsX = true;
                            }

                            positionItem.DoubleAxisList.Add(doubleaxis);
                            break;
                        case 4:

                            DoubleAxisCircle doubleaxiscircle = new DoubleAxisCircle();
                            doubleaxiscircle.ItemNumber = Convert.ToInt32(old.positionItem[i].IDStr);
                            doubleaxiscircle.AxisNum = (Axis)old.positionItem[i].AxisID;
                            doubleaxiscircle.OutPutMode = axisUnitItem.AxisDefineList[(int)doubleaxiscircle.AxisNum].AxisOutput;

                            doubleaxiscircle.AddressModeChoies = (AddressMode)old.positionItem[i].AddressMode;

                            doubleaxiscircle.GoalPosition = Convert.ToDouble(old.positionItem[i].ObjPosition);
                            if (old.positionItem[i].ObjPositionString != null)
                            doubleaxiscircle.GoalPositionString = old.positionItem[i].ObjPositionString;

                            doubleaxiscircle.TangentialVelocity = Convert.ToInt32(old.positionItem[i].ObjVelocity);
                            if (old.positionItem[i].ObjVelocityString != null)
                            doubleaxiscircle.TangentialVelocityString = old.positionItem[i].ObjVelocityString;

                            doubleaxiscircle.CircleOffset = Convert.ToInt32(old.positionItem[i].CenterOffset);
                            doubleaxiscircle.Direction = (MovingDirection)old.positionItem[i].MovingDirection;

                            doubleaxiscircle.AfterAction = (ActionEnd)old.positionItem[i].FinishAct;
                            doubleaxiscircle.NextStep = Convert.ToInt32(old.positionItem[i].NextID);
                            doubleaxiscircle.CompleteFlag = old.positionItem[i].Device;

                            if (coordinateIsX)
                            {
                                doubleaxiscircle.Coordinate = "X";
                                coordinateIsX = false;
                            }
                            else
                            {
                                doubleaxiscircle.Coordinate = "Y";
                                coordinateIsX = true;
                            }

                            positionItem.DoubleAxisCircleList.Add(doubleaxiscircle);
                            break;
                    }
                }
            }

            if (this.Opened != null)
                this.Opened(this, EventArgs.Empty);
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        private void ClearList()
        {
            positionItem.AxisList.Clear();
            positionItem.AxisListMuti.Clear();
            positionItem.DoubleAxisList.Clear();
            positionItem.DoubleAxisCircleList.Clear();
        }

        /// <summary>
        /// 轴锁定
        /// </summary>
        private void LockAxis(Axis axis)
        {
            switch (axis)
            {
                case Axis.Axis1:
                    AxisUnitItem.Axis1Define.Selected = true;
                    break;
                case Axis.Axis2:
                    AxisUnitItem.Axis2Define.Selected = true;
                    break;
                case Axis.Axis3:
                    AxisUnitItem.Axis3Define.Selected = true;
                    break;
                case Axis.Axis4:
                    AxisUnitItem.Axis4Define.Selected = true;
                    break;
                case Axis.Axis5:
                    AxisUnitItem.Axis5Define.Selected = true;
                    break;
                case Axis.Axis6:
                    AxisUnitItem.Axis6Define.Selected = true;
                    break;
            }
        }

        private void UnlockAllAxis()
        {
            AxisUnitItem.Axis1Define.Selected = false;
            AxisUnitItem.Axis2Define.Selected = false;
            AxisUnitItem.Axis3Define.Selected = false;
            AxisUnitItem.Axis4Define.Selected = false;
            AxisUnitItem.Axis5Define.Selected = false;
            AxisUnitItem.Axis6Define.Selected = false;
        }

        private void SetAxisOutputFromPositioningItem()
        {
            for (int i = 0; i < positionItem.AxisList.Count; i++)
            {
                if ((int)positionItem.AxisList[i].AxisNum == (int)Axis.Axis1)
                {
                    AxisUnitItem.Axis1Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
                else if (positionItem.AxisList[i].AxisNum == Axis.Axis2)
                {
                    AxisUnitItem.Axis2Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
                else if (positionItem.AxisList[i].AxisNum == Axis.Axis3)
                {
                    AxisUnitItem.Axis3Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
                else if (positionItem.AxisList[i].AxisNum == Axis.Axis4)
                {
                    AxisUnitItem.Axis4Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
                else if (positionItem.AxisList[i].AxisNum == Axis.Axis5)
                {
                    AxisUnitItem.Axis5Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
                else if (positionItem.AxisList[i].AxisNum == Axis.Axis6)
                {
                    AxisUnitItem.Axis6Define.AxisOutput = positionItem.AxisList[i].OutPutMode;
                }
            }


            for (int i = 0; i < positionItem.AxisListMuti.Count; i++)
            {
                if ((int)positionItem.AxisListMuti[i].AxisNum == (int)Axis.Axis1)
                {
                    AxisUnitItem.Axis1Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
                else if (positionItem.AxisListMuti[i].AxisNum == Axis.Axis2)
                {
                    AxisUnitItem.Axis2Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
                else if (positionItem.AxisListMuti[i].AxisNum == Axis.Axis3)
                {
                    AxisUnitItem.Axis3Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
                else if (positionItem.AxisListMuti[i].AxisNum == Axis.Axis4)
                {
                    AxisUnitItem.Axis4Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
                else if (positionItem.AxisListMuti[i].AxisNum == Axis.Axis5)
                {
                    AxisUnitItem.Axis5Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
                else if (positionItem.AxisListMuti[i].AxisNum == Axis.Axis6)
                {
                    AxisUnitItem.Axis6Define.AxisOutput = positionItem.AxisListMuti[i].OutPutMode;
                }
            }


            for (int i = 0; i < positionItem.DoubleAxisList.Count; i++)
            {
                if ((int)positionItem.DoubleAxisList[i].AxisNum == (int)Axis.Axis1)
                {
                    AxisUnitItem.Axis1Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisList[i].AxisNum == Axis.Axis2)
                {
                    AxisUnitItem.Axis2Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisList[i].AxisNum == Axis.Axis3)
                {
                    AxisUnitItem.Axis3Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisList[i].AxisNum == Axis.Axis4)
                {
                    AxisUnitItem.Axis4Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisList[i].AxisNum == Axis.Axis5)
                {
                    AxisUnitItem.Axis5Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisList[i].AxisNum == Axis.Axis6)
                {
                    AxisUnitItem.Axis6Define.AxisOutput = positionItem.DoubleAxisList[i].OutPutMode;
                }
            }


            for (int i = 0; i < positionItem.DoubleAxisCircleList.Count; i++)
            {
                if ((int)positionItem.DoubleAxisCircleList[i].AxisNum == (int)Axis.Axis1)
                {
                    AxisUnitItem.Axis1Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisCircleList[i].AxisNum == Axis.Axis2)
                {
                    AxisUnitItem.Axis2Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisCircleList[i].AxisNum == Axis.Axis3)
                {
                    AxisUnitItem.Axis3Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisCircleList[i].AxisNum == Axis.Axis4)
                {
                    AxisUnitItem.Axis4Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisCircleList[i].AxisNum == Axis.Axis5)
                {
                    AxisUnitItem.Axis5Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
                else if (positionItem.DoubleAxisCircleList[i].AxisNum == Axis.Axis6)
                {
                    AxisUnitItem.Axis6Define.AxisOutput = positionItem.DoubleAxisCircleList[i].OutPutMode;
                }
            }
        }

        public bool GetPulseValueTransferFormUserUnit(int axisID, string inputUnit, ref string outputPulse)
        {
            outputPulse = inputUnit;

            double IUnit = Convert.ToDouble(inputUnit);
            double USeri, PLC;

            if (AxisUnitItem.AxisDefineList[axisID - 1].IsEnable)
            {
                if (AxisUnitItem.AxisDefineList[axisID - 1].UserInputVal == AxisUnitItem.AxisDefineList[axisID - 1].PLCActPulseNum)
                {
                    return true;
                }
                else
                {
                    USeri = Convert.ToDouble(AxisUnitItem.AxisDefineList[axisID - 1].UserInputVal);
                    PLC = Convert.ToDouble(AxisUnitItem.AxisDefineList[axisID - 1].PLCActPulseNum);
                }
            }
            else
            {
                return true;
            }

            int plseValue = (int)((IUnit * PLC) / USeri);

            if (AxisUnitItem.AxisDefineList[axisID - 1].AxisOutput == OutputMode.CCW)
            {
                if (plseValue < 0)
                {
                    plseValue = -1 * plseValue;
                }
            }

            outputPulse = plseValue.ToString();
            return true;
        }

        public bool GetUserUnitTranferFormPulseValue(int axisID, string inputPulse, ref string outputUnit)
        {
            outputUnit = inputPulse;

            double IPulse = Convert.ToDouble(inputPulse);
            double USeri, PLC;

            if (AxisUnitItem.AxisDefineList[axisID - 1].IsEnable)
            {
                if (AxisUnitItem.AxisDefineList[axisID - 1].UserInputVal == AxisUnitItem.AxisDefineList[axisID - 1].PLCActPulseNum)
                {
                    return true;
                }
                else
                {
                    USeri = Convert.ToDouble(AxisUnitItem.AxisDefineList[axisID - 1].UserInputVal);
                    PLC = Convert.ToDouble(AxisUnitItem.AxisDefineList[axisID - 1].PLCActPulseNum);
                }
            }
            else
            {
                return true;
            }

            double userUnit = System.Math.Round((double)((IPulse * USeri) / PLC), 4,
                MidpointRounding.AwayFromZero);

            outputUnit = userUnit.ToString();
            return true;
        }

        private bool IsPositioningWizardVerionIllegal(UInt32 version)
        {
            if (version >= POSITIONING_WIZARD_VERSION_0 && version < POSITIONING_WIZARD_VERSION_END)
            {
                return true;
            }
            return false;
        }

        //替换线上的线体寄存器类型为控制器寄存器类型
        private void ReplacePositionRegisterToVariable(string register)
        {
        }


        public void AppendData(ObservableCollection<byte> Dist, byte data)
        {
            Dist.Add(data);
        }


         public void AppendData(ObservableCollection<byte> Dist, int data)
        {
            Byte[] temp = BitConverter.GetBytes(data);
            Array.Reverse(temp);
            foreach (byte item in temp)
            {
                Dist.Add(item);
            }
        }

        public void AppendData(ObservableCollection<byte> Dist, short data)
        {
            Byte[] temp = BitConverter.GetBytes(data);
            Array.Reverse(temp);
            foreach (byte item in temp)
            {
                Dist.Add(item);
            }
        }

        public void AppendData(ObservableCollection<byte> Dist, long data)
        {
            Byte[] temp = BitConverter.GetBytes(data);
            Array.Reverse(temp);
            foreach (byte item in temp)
            {
                Dist.Add(item);
            }
        }

         public void AppendData(ObservableCollection<byte> Dist, byte[] data)
        {
            foreach (byte item in data)
            {
                Dist.Add(item);
            }
        }


        public ObservableCollection<byte> GenOrientationItemData(short data)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();
            AppendData(posData, data);
            return posData;
        }

        public ObservableCollection<byte> GenOrientationItemData(int data)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();
            AppendData(posData, data);
            return posData;
        }

        public ObservableCollection<byte> GenOrientationItemData(string data, int lengh)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();

            AppendData(posData, Encoding.Default.GetBytes(data));
            for (int i = 0; i < lengh - Encoding.Default.GetBytes(data).Length; i++)
            {
                AppendData(posData, Convert.ToByte(0x0));
            }
            return posData;
        }

        private int getRegisterValue(string variable, bool IsInt32)
        {
            string convertString = string.Empty;
            if (addressManager.IsValidAddress(variable) && variable.Substring(0, 1).ToLower() == "d" && variable.IndexOf(".") == -1)
            {
                convertString = variable;
            }
            else
            {
                Tag.Variable newVar = new Tag.Variable(string.Empty, null, 0);
                if (globalVarManager.TryGetVariableByName(variable, out newVar) && newVar.Address.Substring(0, 1).ToLower() == "d" && newVar.Address.IndexOf(".") == -1)
                {
                    convertString = newVar.Address.ToUpper();
                }
            }

            if (IsInt32)
            {
                return Convert.ToInt32(convertString.Substring(1, convertString.Length - 1));
            }
            else
            {
                return Convert.ToInt16(convertString.Substring(1, convertString.Length - 1));
            }
        }

        public ObservableCollection<byte> GenOrientationItemData(SingleAxis data, OutputMode Axis1, OutputMode Axis2, OutputMode Axis3, OutputMode Axis4, OutputMode Axis5, OutputMode Axis6)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();

            AppendData(posData, Convert.ToInt16(data.ItemNumber));
            AppendData(posData, Convert.ToInt16(1));
            AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

            if (Convert.ToInt16(data.AxisNum + 1) == 1)
            {
                AppendData(posData, Convert.ToInt16(Axis1));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 2)
            {
                AppendData(posData, Convert.ToInt16(Axis2));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 3)
            {
                AppendData(posData, Convert.ToInt16(Axis3));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 4)
            {
                AppendData(posData, Convert.ToInt16(Axis4));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 5)
            {
                AppendData(posData, Convert.ToInt16(Axis5));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 6)
            {
                AppendData(posData, Convert.ToInt16(Axis6));
            }

            AppendData(posData, Convert.ToInt16(data.AddressModeChoies));

            if (data.AddressModeChoies == AddressMode.RelativePosition || data.AddressModeChoies == AddressMode.AbsolutePosition)
            {
                string temp = string.Empty;
                if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                {
                    AppendData(posData, Int32.Parse(temp));
                }
            }
            else
            {
                AppendData(posData, getRegisterValue(data.GoalPositionString, true));
            }


            if (data.AddressModeChoies == AddressMode.RelativePosition
                || data.AddressModeChoies == AddressMode.AbsolutePosition
                || data.AddressModeChoies == AddressMode.AbsolutePositionAddress
                || data.AddressModeChoies == AddressMode.RelativePositionAddress)
            {
                AppendData(posData, data.GoalVelocity);
            }
            else
            {
                AppendData(posData, getRegisterValue(data.GoalVelocityString, true));
            }

            AppendData(posData, Convert.ToInt16(0));


            AppendData(posData, Convert.ToInt16(0));

            AppendData(posData, Convert.ToInt16(data.InitialVelocity));

            if (data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                AppendData(posData, Convert.ToInt16(getRegisterValue(data.AccelerationTimeString, false)));
                AppendData(posData, Convert.ToInt16(getRegisterValue(data.DecelerationTimeString, false)));
            }
            else
            {
                AppendData(posData, Convert.ToInt16(data.AccelerationTime));
                AppendData(posData, Convert.ToInt16(data.DecelerationTime));
            }

            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt32(0));

            AppendData(posData, Convert.ToInt16(0));


            AppendData(posData, Convert.ToInt16(data.AfterAction));

            if (data.CompleteFlag.IndexOf("M") != -1 || data.CompleteFlag.IndexOf("m") != -1)
            {
                string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + M_DEV_BEGIN_ADDR));
            }
            else if (data.CompleteFlag.IndexOf("I") != -1 || data.CompleteFlag.IndexOf("i") != -1)
            {
                string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + I_DEV_BEGIN_ADDR));
            }
            else
            {
                AppendData(posData, Convert.ToInt16(0));
            }


            AppendData(posData, Convert.ToInt16(data.NextStep));

            AppendData(posData, Convert.ToInt64(0));

            foreach (var item in posData)
            {
                Trace.WriteLine(item.ToString());
            }

            return posData;
        }

        public ObservableCollection<byte> GenOrientationItemData(SingleAxisMutiProcess data, OutputMode Axis1, OutputMode Axis2, OutputMode Axis3, OutputMode Axis4, OutputMode Axis5, OutputMode Axis6)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();

            AppendData(posData, Convert.ToInt16(data.ItemNumber));
            AppendData(posData, Convert.ToInt16(2));
            AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

            if (Convert.ToInt16(data.AxisNum + 1) == 1)
            {
                AppendData(posData, Convert.ToInt16(Axis1));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 2)
            {
                AppendData(posData, Convert.ToInt16(Axis2));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 3)
            {
                AppendData(posData, Convert.ToInt16(Axis3));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 4)
            {
                AppendData(posData, Convert.ToInt16(Axis4));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 5)
            {
                AppendData(posData, Convert.ToInt16(Axis5));
            }
            else if (Convert.ToInt16(data.AxisNum + 1) == 6)
            {
                AppendData(posData, Convert.ToInt16(Axis6));
            }

            AppendData(posData, Convert.ToInt16(data.AddressModeChoies));

            if (data.AddressModeChoies == AddressMode.AbsolutePosition || data.AddressModeChoies == AddressMode.RelativePosition)
            {
                string temp = string.Empty;
                if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                {
                    AppendData(posData, Int32.Parse(temp));
                }
            }
            else
            {
                AppendData(posData, getRegisterValue(data.GoalPositionString, true));
            }

            if (data.AddressModeChoies == AddressMode.RelativePosition
                || data.AddressModeChoies == AddressMode.AbsolutePosition
                || data.AddressModeChoies == AddressMode.AbsolutePositionAddress
                || data.AddressModeChoies == AddressMode.RelativePositionAddress)
            {
                AppendData(posData, data.GoalVelocity);
            }
            else
            {
                AppendData(posData, getRegisterValue(data.GoalVelocityString, true));
            }

            if (data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                AppendData(posData, Convert.ToInt16(getRegisterValue(data.AccelerationDecelerationTimeString, false)));
            }
            else
            {
                AppendData(posData, Convert.ToInt16(data.AccelerationDecelerationTime));
            }

            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(0));

            if (data.InterruptSignal.IndexOf("M") != -1 || data.InterruptSignal.IndexOf("m") != -1)
            {
                string flag = data.InterruptSignal.Substring(1, data.InterruptSignal.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + M_DEV_BEGIN_ADDR));
            }
            else if (data.InterruptSignal.IndexOf("I") != -1 || data.InterruptSignal.IndexOf("i") != -1)
            {
                string flag = data.InterruptSignal.Substring(1, data.InterruptSignal.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + I_DEV_BEGIN_ADDR));
            }
            else
            {
                AppendData(posData, Convert.ToInt16(0));
            }

            AppendData(posData, Convert.ToInt32(0));

            AppendData(posData, Convert.ToInt16(0));
            AppendData(posData, Convert.ToInt16(data.AfterAction));

            if (data.CompleteFlag.IndexOf("M") != -1 || data.CompleteFlag.IndexOf("m") != -1)
            {
                string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + M_DEV_BEGIN_ADDR));
            }
            else if (data.CompleteFlag.IndexOf("I") != -1 || data.CompleteFlag.IndexOf("i") != -1)
            {
                string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + I_DEV_BEGIN_ADDR));
            }
            else
            {
                AppendData(posData, Convert.ToInt16(0));
            }

            AppendData(posData, Convert.ToInt16(data.NextStep));

            AppendData(posData, Convert.ToInt64(0));

            foreach (var item in posData)
            {
                Trace.WriteLine(item.ToString());
            }

            return posData;
        }

        public ObservableCollection<byte> GenOrientationItemData(DoubleAxis data, OutputMode Axis1, OutputMode Axis2, OutputMode Axis3, OutputMode Axis4, OutputMode Axis5, OutputMode Axis6)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();

            if (data.Coordinate == "X")
            {
                AppendData(posData, Convert.ToInt16(data.ItemNumber));
                AppendData(posData, Convert.ToInt16(3));
                AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

                if (Convert.ToInt16(data.AxisNum + 1) == 1)
                {
                    AppendData(posData, Convert.ToInt16(Axis1));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 2)
                {
                    AppendData(posData, Convert.ToInt16(Axis2));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 3)
                {
                    AppendData(posData, Convert.ToInt16(Axis3));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 4)
                {
                    AppendData(posData, Convert.ToInt16(Axis4));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 5)
                {
                    AppendData(posData, Convert.ToInt16(Axis5));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 6)
                {
                    AppendData(posData, Convert.ToInt16(Axis6));
                }

                AppendData(posData, Convert.ToInt16(data.AddressModeChoies));

                if (data.AddressModeChoies == AddressMode.RelativePosition || data.AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    string temp = string.Empty;
                    if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                    {
                        AppendData(posData, Int32.Parse(temp));
                    }
                }
                else
                {
                    string convertString = string.Empty;
                    if (addressManager.IsValidAddress(data.GoalPositionString) && data.GoalPositionString.Substring(0, 1).ToLower() == "d" && data.GoalPositionString.IndexOf(".") == -1)
                    {
                        convertString = data.GoalPositionString;
                    }
                    else
                    {
                        Tag.Variable newVar = new Tag.Variable(string.Empty, null, 0);
                        if (globalVarManager.TryGetVariableByName(data.GoalPositionString, out newVar) && newVar.Address.Substring(0, 1).ToLower() == "d" && newVar.Address.IndexOf(".") == -1)
                        {
                            convertString = newVar.Address.ToUpper();
                        }
                    }

                    int dRegister = Convert.ToInt32(convertString.Substring(1, convertString.Length - 1));
                    AppendData(posData, dRegister);
                }

                if (data.AddressModeChoies == AddressMode.RelativePosition
                || data.AddressModeChoies == AddressMode.AbsolutePosition
                 || data.AddressModeChoies == AddressMode.AbsolutePositionAddress
                 || data.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    AppendData(posData, data.GoalVelocity);
                }
                else
                {
                    AppendData(posData, getRegisterValue(data.GoalVelocityString, true));
                }

                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
 
                if (data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                {
                    AppendData(posData, Convert.ToInt16(getRegisterValue(data.AccelerationDecelerationTimeString, false)));
                }
                else
                {
                    AppendData(posData, Convert.ToInt16(data.AccelerationDecelerationTime));
                }



                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt32(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(data.AfterAction));

                if (data.CompleteFlag.IndexOf("M") != -1 || data.CompleteFlag.IndexOf("m") != -1)
                {
                    string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                    AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + M_DEV_BEGIN_ADDR));
                }
                else if (data.CompleteFlag.IndexOf("I") != -1 || data.CompleteFlag.IndexOf("i") != -1)
                {
                    string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                    AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + I_DEV_BEGIN_ADDR));
                }
                else
                {
                    AppendData(posData, Convert.ToInt16(0));
                }


                AppendData(posData, Convert.ToInt16(data.NextStep));

                AppendData(posData, Convert.ToInt64(0));
                doubleAddressTemp = Convert.ToInt16(data.AddressModeChoies);
#if DEBUG
                foreach (var item in posData)
                {
                    Trace.WriteLine(item.ToString());
                }
#endif
            }
            else
            {
                AppendData(posData, Convert.ToInt16(data.ItemNumber + 1));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

                if (Convert.ToInt16(data.AxisNum + 1) == 1)
                {
                    AppendData(posData, Convert.ToInt16(Axis1));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 2)
                {
                    AppendData(posData, Convert.ToInt16(Axis2));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 3)
                {
                    AppendData(posData, Convert.ToInt16(Axis3));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 4)
                {
                    AppendData(posData, Convert.ToInt16(Axis4));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 5)
                {
                    AppendData(posData, Convert.ToInt16(Axis5));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 6)
                {
                    AppendData(posData, Convert.ToInt16(Axis6));
                }

                AppendData(posData, doubleAddressTemp);

                if (doubleAddressTemp == 0 || doubleAddressTemp == 1)
                {
                    string temp = string.Empty;
                    if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                    {
                        AppendData(posData, Int32.Parse(temp));
                    }
                }
                else
                {

                    string convertString = string.Empty;
                    if (addressManager.IsValidAddress(data.GoalPositionString) && data.GoalPositionString.Substring(0, 1).ToLower() == "d" && data.GoalPositionString.IndexOf(".") == -1)
                    {
                        convertString = data.GoalPositionString;
                    }
                    else
                    {
                        Tag.Variable newVar = new Tag.Variable(string.Empty, null, 0);
                        if (globalVarManager.TryGetVariableByName(data.GoalPositionString, out newVar) && newVar.Address.Substring(0, 1).ToLower() == "d" && newVar.Address.IndexOf(".") == -1)
                        {
                            convertString = newVar.Address.ToUpper();
                        }
                    }

                    int dRegister = Convert.ToInt32(convertString.Substring(1, convertString.Length - 1));
                    AppendData(posData, dRegister);
                }



                AppendData(posData, 0);
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, 0);
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt64(0));
            }

            return posData;
        }

        public ObservableCollection<byte> GenOrientationItemData(DoubleAxisCircle data, OutputMode Axis1, OutputMode Axis2, OutputMode Axis3, OutputMode Axis4, OutputMode Axis5, OutputMode Axis6)
        {
            ObservableCollection<byte> posData = new ObservableCollection<byte>();

            if (data.Coordinate == "X")
            {
                AppendData(posData, Convert.ToInt16(data.ItemNumber));
                AppendData(posData, Convert.ToInt16(4));
                AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

                if (Convert.ToInt16(data.AxisNum + 1) == 1)
                {
                    AppendData(posData, Convert.ToInt16(Axis1));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 2)
                {
                    AppendData(posData, Convert.ToInt16(Axis2));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 3)
                {
                    AppendData(posData, Convert.ToInt16(Axis3));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 4)
                {
                    AppendData(posData, Convert.ToInt16(Axis4));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 5)
                {
                    AppendData(posData, Convert.ToInt16(Axis5));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 6)
                {
                    AppendData(posData, Convert.ToInt16(Axis6));
                }

                AppendData(posData, Convert.ToInt16(data.AddressModeChoies));

                if (data.AddressModeChoies == AddressMode.RelativePosition || data.AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    string temp = string.Empty;
                    if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                    {
                        AppendData(posData, Int32.Parse(temp));
                    }
                }
                else
                {
                    string convertString = string.Empty;
                    if (addressManager.IsValidAddress(data.GoalPositionString) && data.GoalPositionString.Substring(0, 1).ToLower() == "d" && data.GoalPositionString.IndexOf(".") == -1)
                    {
                        convertString =data.GoalPositionString;
                    }
                    else
                    {
                        Tag.Variable newVar = new Tag.Variable(string.Empty, null, 0);
                        if (globalVarManager.TryGetVariableByName(data.GoalPositionString, out newVar) && newVar.Address.Substring(0, 1).ToLower() == "d" && newVar.Address.IndexOf(".") == -1)
                        {
                            convertString = newVar.Address.ToUpper();
                        }
                    }
                    int dRegister = Convert.ToInt32(convertString.Substring(1, convertString.Length - 1));
                    AppendData(posData, dRegister);
                }

                if (data.AddressModeChoies == AddressMode.RelativePosition
                || data.AddressModeChoies == AddressMode.AbsolutePosition
                 || data.AddressModeChoies == AddressMode.AbsolutePositionAddress
                 || data.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    AppendData(posData, data.TangentialVelocity);
                }
                else
                {
                    AppendData(posData, getRegisterValue(data.TangentialVelocityString, true));
                }

                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));

                AppendData(posData, data.CircleOffset);
                AppendData(posData, Convert.ToInt16(data.Direction));
                AppendData(posData, Convert.ToInt16(data.AfterAction));

                if (data.CompleteFlag.IndexOf("M") != -1 || data.CompleteFlag.IndexOf("m") != -1)
                {
                    string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                    AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + M_DEV_BEGIN_ADDR));
                }
                else if (data.CompleteFlag.IndexOf("I") != -1 || data.CompleteFlag.IndexOf("i") != -1)
                {
                    string flag = data.CompleteFlag.Substring(1, data.CompleteFlag.Length - 1);
                    AppendData(posData, Convert.ToInt16(Convert.ToInt32(flag) + I_DEV_BEGIN_ADDR));
                }
                else
                {
                    AppendData(posData, Convert.ToInt16(0));
                }

                AppendData(posData, Convert.ToInt16(data.NextStep));
                AppendData(posData, Convert.ToInt64(0));

#if DEBUG
                foreach (var item in posData)
                {
                    Trace.WriteLine(item.ToString());
                }
#endif

                doubleCircleAddressTemp = Convert.ToInt16(data.AddressModeChoies);
            }
            else
            {
                AppendData(posData, Convert.ToInt16(data.ItemNumber + 1));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(data.AxisNum + 1));

                if (Convert.ToInt16(data.AxisNum + 1) == 1)
                {
                    AppendData(posData, Convert.ToInt16(Axis1));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 2)
                {
                    AppendData(posData, Convert.ToInt16(Axis2));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 3)
                {
                    AppendData(posData, Convert.ToInt16(Axis3));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 4)
                {
                    AppendData(posData, Convert.ToInt16(Axis4));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 5)
                {
                    AppendData(posData, Convert.ToInt16(Axis5));
                }
                else if (Convert.ToInt16(data.AxisNum + 1) == 6)
                {
                    AppendData(posData, Convert.ToInt16(Axis6));
                }

                AppendData(posData, doubleCircleAddressTemp);
                if (doubleCircleAddressTemp == 0 || doubleCircleAddressTemp == 1)
                {
                    string temp = string.Empty;
                    if (GetPulseValueTransferFormUserUnit((int)data.AxisNum + 1, data.GoalPosition.ToString(), ref temp))
                    {
                        AppendData(posData, Int32.Parse(temp));
                    }
                }
                else
                {
                    string convertString = string.Empty;
                    if (addressManager.IsValidAddress(data.GoalPositionString) && data.GoalPositionString.Substring(0, 1).ToLower() == "d" && data.GoalPositionString.IndexOf(".") == -1)
                    {
                        convertString = data.GoalPositionString;
                    }
                    else
                    {
                        Tag.Variable newVar = new Tag.Variable(string.Empty, null, 0);
                        if (globalVarManager.TryGetVariableByName(data.GoalPositionString, out newVar) && newVar.Address.Substring(0, 1).ToLower() == "d" && newVar.Address.IndexOf(".") == -1)
                        {
                            convertString = newVar.Address.ToUpper();
                        }
                    }
                    int dRegister = Convert.ToInt32(convertString.Substring(1, convertString.Length - 1));
                    AppendData(posData, dRegister);
                }

                AppendData(posData, 0);
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, 0);
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt16(0));
                AppendData(posData, Convert.ToInt64(0));
            }

            return posData;
        }

        private List<string[]> ScanRegiter()
        {
            usedRegisterList.Clear();
            for (int i = 0; i < PositionItem.AxisList.Count; i++)
            {
                if (PositionItem.AxisList[i].AddressModeChoies == AddressMode.RelativePositionAddress
                    || PositionItem.AxisList[i].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    if (PositionItem.AxisList[i].GoalPositionString != string.Empty)
                    {
                        string tempValue;
                        int lineOffset = i % 2;
                        if (varAddressManager.TryGetVarAddressInGlobal(PositionItem.AxisList[i].GoalPositionString, out tempValue))
                        {
                            usedRegisterList.Add(new string[] { PositionItem.AxisList[i].ItemNumber.ToString(), tempValue , lineOffset.ToString()});
                        }
                        else
                        {
                            usedRegisterList.Add(new string[] { PositionItem.AxisList[i].ItemNumber.ToString(), PositionItem.AxisList[i].GoalPositionString, lineOffset.ToString()});
                        }
                    }
                }
            }

            for (int i = 0; i < PositionItem.AxisListMuti.Count; i++)
            {
                if (PositionItem.AxisListMuti[i].AddressModeChoies == AddressMode.RelativePositionAddress
                    || PositionItem.AxisListMuti[i].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    if (PositionItem.AxisListMuti[i].GoalPositionString != string.Empty)
                    {
                        string tempValue;
                        int lineOffset = i%2;
                        if (varAddressManager.TryGetVarAddressInGlobal(PositionItem.AxisListMuti[i].GoalPositionString, out tempValue))
                        {
                            usedRegisterList.Add(new string[] { PositionItem.AxisListMuti[i].ItemNumber.ToString(), tempValue , lineOffset.ToString()});
                        }
                        else
                        {
                            usedRegisterList.Add(new string[] { PositionItem.AxisListMuti[i].ItemNumber.ToString(), PositionItem.AxisListMuti[i].GoalPositionString, lineOffset.ToString() });
                        }
                    }
                }
            }

            for (int i = 0; i < PositionItem.DoubleAxisList.Count; i++)
            {
                if (PositionItem.DoubleAxisList[i].AddressModeChoies == AddressMode.RelativePositionAddress
                    || PositionItem.DoubleAxisList[i].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    if (PositionItem.DoubleAxisList[i].GoalPositionString != string.Empty)
                    {
                        string tempValue;
                        int lineOffset = i % 2;
                        if (varAddressManager.TryGetVarAddressInGlobal(PositionItem.DoubleAxisList[i].GoalPositionString, out tempValue))
                        {
                            usedRegisterList.Add(new string[] { PositionItem.DoubleAxisList[i].ItemNumber.ToString(), tempValue, lineOffset.ToString() });
                        }
                        else
                        {
                            usedRegisterList.Add(new string[] { PositionItem.DoubleAxisList[i].ItemNumber.ToString(), PositionItem.DoubleAxisList[i].GoalPositionString, lineOffset.ToString() });
                        }
                    }
                }
            }

            for (int i = 0; i < PositionItem.DoubleAxisCircleList.Count; i++)
            {
                if (PositionItem.DoubleAxisCircleList[i].AddressModeChoies == AddressMode.RelativePositionAddress
                    || PositionItem.DoubleAxisCircleList[i].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    if (PositionItem.DoubleAxisCircleList[i].GoalPositionString != string.Empty)
                    {
                        string tempValue;
                        int lineOffset = i % 2;
                        if (varAddressManager.TryGetVarAddressInGlobal(PositionItem.DoubleAxisCircleList[i].GoalPositionString, out tempValue))
                        {
                            usedRegisterList.Add(new string[] { PositionItem.DoubleAxisCircleList[i].ItemNumber.ToString(), tempValue, lineOffset.ToString() });
                        }
                        else
                        {
                            usedRegisterList.Add(new string[] { PositionItem.DoubleAxisCircleList[i].ItemNumber.ToString(), PositionItem.DoubleAxisCircleList[i].GoalPositionString, lineOffset.ToString() });
                        }
                    }
                }
            }
            return usedRegisterList;
        }


        public void ModifiedInvoke(bool state)
        {
            if (ProjectModified != null)
            {
                ProjectModified(this, new ProjectModifiedEventArgs(state));
            }            
        }

        private void PasswordChanged(object sender, ProjectModifiedEventArgs e)
        {
        }

        /// <summary>
        /// 绕径
        /// </summary>
        private void DoubleAxisCircleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (DoubleAxisCircle item in e.NewItems)
                {
                    item.PropertyChanged += this.DoubleAxisCircle_PropertyChanged;
                    string convertValue = string.Empty;
                    if (!PositionPlanTableChecker.IsPositionIllegal(Convert.ToInt32(item.AxisNum + 1), item.GoalPosition.ToString(), ref convertValue, this))
                    {
                        item.GoalPosition = Double.Parse(convertValue);
                    }
                }
            }
            ModifiedInvoke(true);
        }

        private string GetCompleteFlag(byte[] byte16Array)
        {
            int intflag = BitConverter.ToUInt16(byte16Array, 0);
            if (intflag >= M_DEV_BEGIN_ADDR && intflag < I_DEV_BEGIN_ADDR)
            {
                return "M" + (intflag - M_DEV_BEGIN_ADDR).ToString();
            }
            if (intflag >= I_DEV_BEGIN_ADDR)
            {
                return "I" + (intflag - I_DEV_BEGIN_ADDR).ToString();
            }
            return Encoding.UTF8.GetString(byte16Array);
        }

        //双轴定位圆弧Changed
        private void DoubleAxisCircle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                var convertValue = string.Empty;
                var convertString = (DoubleAxisCircle)sender;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)convertString.AxisNum, this))
                {
                    if (!Int32.TryParse(convertString.GoalPosition.ToString(), out var interval))
                    {
                        MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + Math.Floor(convertString.GoalPosition), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                        convertString.GoalPosition = Math.Floor(convertString.GoalPosition);
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal((int)convertString.AxisNum + 1, convertString.GoalPosition.ToString(), ref convertValue, this))
                {
                    MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + convertValue, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                    convertString.GoalPosition = Double.Parse(convertValue);
                }
            }

            else if(e.PropertyName == "AddressModeChoies" || e.PropertyName == "AfterAction" || e.PropertyName == "NextStep")
            {
                DoubleAxisCircle tempObj = (DoubleAxisCircle)sender;
                if (tempObj.Coordinate == "X")
                {
                    var getyindex = PositionItem.DoubleAxisCircleList.Where(x => x.Coordinate == "Y" && x.ItemNumber == tempObj.ItemNumber);
                    if (getyindex.Any())
                    {
                        getyindex.First().AddressModeChoies = tempObj.AddressModeChoies;
                        getyindex.First().NextStep = tempObj.NextStep;
                        getyindex.First().AfterAction = tempObj.AfterAction;
                        
                    }
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// 双轴定位
        /// </summary>
        private void DoubleAxisList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (DoubleAxis item in e.NewItems)
                {
                    item.PropertyChanged += this.DoubleAxis_PropertyChanged;
                    string convertValue = string.Empty;
                    if (!PositionPlanTableChecker.IsPositionIllegal(Convert.ToInt32(item.AxisNum + 1), item.GoalPosition.ToString(), ref convertValue, this))
                    {
                        item.GoalPosition = Double.Parse(convertValue);
                    }
                }
            }
            ModifiedInvoke(true);
        }

        //双轴定位Changed
        private void DoubleAxis_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                var convertValue = string.Empty;
                var convertString = (DoubleAxis)sender;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)convertString.AxisNum, this))
                {
                    if (!Int32.TryParse(convertString.GoalPosition.ToString(), out var interval))
                    {
                        MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + Math.Floor(convertString.GoalPosition), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                        convertString.GoalPosition = Math.Floor(convertString.GoalPosition);
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal((int)convertString.AxisNum + 1, convertString.GoalPosition.ToString(), ref convertValue, this))
                {
                    MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + convertValue, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                    convertString.GoalPosition = Double.Parse(convertValue);
                }
            }
            else if (e.PropertyName == "AddressModeChoies" || e.PropertyName == "AfterAction" || e.PropertyName == "NextStep")
            {
                DoubleAxis tempObj = (DoubleAxis)sender;
                if (tempObj.Coordinate =="X")
                {
                    var getyindex = PositionItem.DoubleAxisList.Where(x => x.Coordinate == "Y" && x.ItemNumber == tempObj.ItemNumber);
                    if (getyindex.Any())
                    {
                        getyindex.First().AddressModeChoies = tempObj.AddressModeChoies;
                        getyindex.First().AfterAction = tempObj.AfterAction;
                        getyindex.First().NextStep = tempObj.NextStep;
                    }
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// 单轴多过程
        /// </summary>
        private void AxisListMuti_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (SingleAxisMutiProcess item in e.NewItems)
                {
                    item.PropertyChanged += this.SingleAxisMuti_PropertyChanged;
                    string convertValue = string.Empty;                    
                    if (!PositionPlanTableChecker.IsPositionIllegal(Convert.ToInt32(item.AxisNum + 1), item.GoalPosition.ToString(), ref convertValue, this))
                    {
                        item.GoalPosition = Double.Parse(convertValue);
                    }
                }
            }      
            ModifiedInvoke(true);
        }

        //单轴多过程Changed
        private void SingleAxisMuti_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                var convertValue = string.Empty;
                var convertString = (SingleAxisMutiProcess)sender;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)convertString.AxisNum, this))
                {
                    if(!Int32.TryParse(convertString.GoalPosition.ToString(), out var interval))
                    {
                        MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + Math.Floor(convertString.GoalPosition), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                        convertString.GoalPosition = Math.Floor(convertString.GoalPosition);
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal((int)convertString.AxisNum + 1, convertString.GoalPosition.ToString(), ref convertValue, this))
                {
                    MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + convertValue, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                    convertString.GoalPosition = Double.Parse(convertValue);
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// 单轴定位
        /// </summary>
        private void AxisList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (SingleAxis item in e.NewItems)
                {
                    item.PropertyChanged += this.SingleAxis_PropertyChanged;
                    string convertValue = string.Empty;
                    if (!PositionPlanTableChecker.IsPositionIllegal(Convert.ToInt32(item.AxisNum + 1), item.GoalPosition.ToString(), ref convertValue, this))
                    {
                        item.GoalPosition = Double.Parse(convertValue);
                    }
                }
            }
            ModifiedInvoke(true);
        }
        //单轴定位Changed
        private void SingleAxis_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                var convertValue = string.Empty;
                var convertString = (SingleAxis)sender;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)convertString.AxisNum, this))
                {
                    if (!Int32.TryParse(convertString.GoalPosition.ToString(), out var interval))
                    {
                        MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + Math.Floor(convertString.GoalPosition), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                        convertString.GoalPosition = Math.Floor(convertString.GoalPosition);
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal((int)convertString.AxisNum + 1, convertString.GoalPosition.ToString(), ref convertValue, this))
                {
                    MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + convertValue, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Exclamation);
                    convertString.GoalPosition = Double.Parse(convertValue);
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// 进行Usage可被调用的ScanInfo回调
        /// </summary>
        /// <param name="sender">发送必要信息</param>
        /// <param name="args">调用读指</param>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            Guid tempGuid = Guid.NewGuid();
            List<string[]> tempListUsedRegister = ScanRegiter();
            List<AddressUsingInfo> tempList = new List<AddressUsingInfo>();
            foreach (var source in tempListUsedRegister)
            {
                var addressUsingInfo = new AddressUsingInfo { Line = Convert.ToInt32(source[0]) };
                addressUsingInfo.RangeList.Add(source[1]);
                ProgramLocation location = new ProgramLocation(null, null, addressUsingInfo.Line,guid);
                location.TextOffset = Convert.ToInt32(source[2]);
                location.StartLocation = 1;
                location.LocationShowingKey = "BOP_Line";
                addressUsingInfo.Location = location;
                addressUsingInfo.UsingObjectKey = "BOP_POSITON_PLAN_TABLE";
                addressUsingInfo.Category = UsageCategory.Value;
                tempList.Add(addressUsingInfo);
            }
            args.AddNewUsageList(tempGuid, tempList);
        }
    }

   
}
