/*
 * Bridges Xcenter messages to local device work. InitTransferStation starts the Xcenter stub and
 * subscribes Xcenter_XcenterEvent, which deserializes each package's JSON data according to its
 * message type and passes it to a brightness, screen-config, upgrade or correction worker. Replies
 * go back through three helpers: ReturnResult and ReturnResultData send a response built on the
 * package's notify object, while ReturnResultEvent sends a separate event under a new method name.
 * The screen-config path pauses monitor data sending under the CLASSNAME key and resumes it on
 * each outcome. TerminateTransferStation undoes both setup steps in reverse order.
 */
using System;
using BLL = LCT.Service.BaseLibXcenter.BLL;
using BaseLibModel = LCT.Service.BaseLibXcenter.Model;
using Newtonsoft.Json;
using Nova.Monitoring.XcenterDispatcher;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using ScreenLineManager;
using ScreenLineManager.Mode;

namespace LCT.DataManager.XcenterTransferStation
{
    /// <summary>
    /// 中转站子应用程序 TransferStation
    /// </summary>
    public class TransferStation
    {
        /// <summary>
        /// Key passed to both StopMonitorDataSend and ResumeMonitorDataSend, so a pause and its
        /// resume must use this same value.
        /// </summary>
        private readonly string CLASSNAME = "XcenterUpdate";

        /// <summary>
        /// 下位机访问客户端
        /// </summary>
        public Nova.LCT.Message.Client.ILCTServerBaseProxy ServerBaseProxy { get; set; }

        /// <summary>
        /// 初始化中转站
        /// </summary>
        public void InitTransferStation()
        {
            // The stub is started first, then the handler is attached, so events raised by
            // XcenterContext reach Xcenter_XcenterEvent.
            BLL.XcenterContext.InitStub();
            BLL.XcenterContext.XcenterEvent += new BaseLibModel.XcenterEventHandler(Xcenter_XcenterEvent);
        }

        /// <summary>
        /// 终止应用
        /// </summary>
        public void TerminateTransferStation()
        {
            // Removing with a new delegate instance still detaches the handler, because C#
            // delegate equality compares the target object and the method.
            BLL.XcenterContext.XcenterEvent -= new BaseLibModel.XcenterEventHandler(Xcenter_XcenterEvent);
            BLL.XcenterContext.TerminateStub();
        }

        /// <summary>
        /// 整卡收到处理请求
        /// </summary>
        private void Xcenter_XcenterEvent(Object sender, BaseLibModel.XcenterEventArgs args)
        {
            // Read before the try so the catch block can include the raw data in its log line.
            Object data = args.Package.Data;
            SystemLogCtrl.Error("TransferStation >> Xcenter_XcenterEvent >>接收数据：" + args.MessageType);
            try
            {
                // Message types not listed here fall through the switch, and no reply is sent for
                // them.
                switch (args.MessageType)
                {
                    //亮度调节
                    case Service.MessageCommonXcenter.Model.XcenterMessageType.BrightAdjust:
                        // Every case deserializes data.ToString() as JSON, so Data must serialize
                        // to the JSON text of the expected model.
                        XcenterModelBase.BrightAdjustInfo brightAdjust = JsonConvert.DeserializeObject<XcenterModelBase.BrightAdjustInfo>(data.ToString());
                        BrightDataDispatcher brightDataDispatcher = new BrightDataDispatcher();
                        Service.MessageCommonXcenter.Model.TreatmentResult result = brightDataDispatcher.BrightDataReceived(brightAdjust);
                        ReturnResult(args.Package, result);
                        break;
                    // The config object goes back through ReturnResultData rather than
                    // ReturnResult, so its fields travel as the response Data instead of a
                    // TreatmentResult.
                    case Service.MessageCommonXcenter.Model.XcenterMessageType.SGetBrightAdjustConfig:
                        BrightDataDispatcher brightDataDispatcher2= new BrightDataDispatcher();
                        XcenterModelBase.BrightAdjustScreenID brightAdjustScreenID = JsonConvert.DeserializeObject<XcenterModelBase.BrightAdjustScreenID>(data.ToString());
                        XcenterModelBase.BrightnessConfigInfo brightnessConfigInfo = brightDataDispatcher2.GetBrightAdjustConfig(brightAdjustScreenID.ScreenId);
                        ReturnResultData(args.Package, brightnessConfigInfo);
                        break;
                    //配屏事件
                    case Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl:
                        // The request is acknowledged as successful before any work starts. The
                        // real outcome reaches the caller later as an AirControl_02 event, so a
                        // caller can receive a success response followed by a failure event.
                        ReturnResult(args.Package, new Service.MessageCommonXcenter.Model.TreatmentResult(true, ""));
                        XcenterModelBase.DeviceUpgrade transmitModel = JsonConvert.DeserializeObject<XcenterModelBase.DeviceUpgrade>(data.ToString());
                        ScrScreen scrScreen = new ScrScreen();
                        // Guards the EquipmentTable lookup by comm port. On failure the code
                        // reports "2" and returns before monitor sending is paused, so there is
                        // nothing to resume.
                        if (ServerBaseProxy == null || args == null || args.Package == null || args.Package.CommPort == null || ServerBaseProxy.EquipmentTable == null || !ServerBaseProxy.EquipmentTable.ContainsKey(args.Package.CommPort))
                        {
                            Service.MessageCommonXcenter.Model.TreatmentResult resultCheck = new Service.MessageCommonXcenter.Model.TreatmentResult(false, "2");
                            ReturnResultEvent(args.Package, resultCheck, Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl_02);
                            return;
                        }

                        //需要下发第三方配屏文件
                        SystemLogCtrl.Error("TransferStation >> Xcenter_XcenterEvent >>开始下发配屏");

                        // Monitor data sending is paused before the send. Every path that follows
                        // must resume it under the same CLASSNAME key: the completion callback
                        // when the send starts, the failure branch below when it does not, or the
                        // catch block when the send throws.
                        MonitorClient.Instance().StopMonitorDataSend(CLASSNAME);
                        // The callback sends a success event only when the result is Success,
                        // sends "13" for any other result, and then resumes monitor sending.
                        ScreenState screenState = scrScreen.Send(transmitModel.FilePath, ServerBaseProxy, args.Package.CommPort, new SaveCallBack((s, e) =>
                        {
                            if (e.Result == CompeleteResult.Success)
                            {
                                Service.MessageCommonXcenter.Model.TreatmentResult resultAir = new Service.MessageCommonXcenter.Model.TreatmentResult(true, "");
                                ReturnResultEvent(args.Package, resultAir, Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl_02);
                            }
                            else
                            {
                                Service.MessageCommonXcenter.Model.TreatmentResult resultAir = new Service.MessageCommonXcenter.Model.TreatmentResult(false, "13");
                                ReturnResultEvent(args.Package, resultAir, Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl_02);

                            }
                            MonitorClient.Instance().ResumeMonitorDataSend(CLASSNAME);
                        }));
                        SystemLogCtrl.Error("TransferStation >> Xcenter_XcenterEvent >>开始下发配屏准备完成" + ((int)screenState).ToString());
                        // A non-success state means the callback path is not relied on here, so
                        // this branch reports the failure and resumes monitor sending itself. The
                        // enum's integer value becomes the message text: a state whose value is 5
                        // is sent as "5".
                        if (screenState != ScreenState.Success)
                        {
                            Service.MessageCommonXcenter.Model.TreatmentResult resultState = new Service.MessageCommonXcenter.Model.TreatmentResult(false, ((int)screenState).ToString());
                            ReturnResultEvent(args.Package, resultState, Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl_02);
                            MonitorClient.Instance().ResumeMonitorDataSend(CLASSNAME);
                        }
                        break;
                    //硬件升级
                    case Service.MessageCommonXcenter.Model.XcenterMessageType.HardwareUpgrade:
                        // As with AirControl, a success acknowledgment goes out first. The result
                        // of UpgradeSend then follows as an event named SystemRestart_02.
                        ReturnResult(args.Package, new Service.MessageCommonXcenter.Model.TreatmentResult(true, ""));
                        Nova.LCT.GigabitSystem.UI.Update.XcenterUpdate xcenterUpdate = new Nova.LCT.GigabitSystem.UI.Update.XcenterUpdate();
                        XcenterModelBase.DeviceUpgrade deviceUpgrade = JsonConvert.DeserializeObject<XcenterModelBase.DeviceUpgrade>(data.ToString());
                        // XcenterUpdate uses this proxy to reach the device on the package's comm
                        // port.
                        xcenterUpdate.ServerBaseProxy = ServerBaseProxy;
                        Service.MessageCommonXcenter.Model.TreatmentResult resultUp = xcenterUpdate.UpgradeSend(deviceUpgrade, args.Package.CommPort);
                        ReturnResultEvent(args.Package, resultUp, Service.MessageCommonXcenter.Model.XcenterMessageType.SystemRestart_02);
                        break;
                    //矫正
                    case Service.MessageCommonXcenter.Model.XcenterMessageType.Correction:
                        SpotDataDispatcher spotDataDispatcher = new SpotDataDispatcher();
                        //只传需要的参数
                        Model.SpotStrategyInfo spotStrategy = JsonConvert.DeserializeObject<Model.SpotStrategyInfo>(data.ToString());
                        // The whole package is passed along with the strategy, so the dispatcher
                        // can use package details. Its result is returned as an ordinary response.
                        Service.MessageCommonXcenter.Model.TreatmentResult resultSpot = spotDataDispatcher.SpotDataReceived(spotStrategy, args.Package);
                        ReturnResult(args.Package, resultSpot);
                        break;
                }
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("TransferStation >> Xcenter_XcenterEvent >> 响应数据异常[{0}]！{1}", data, ex));
                // Only the AirControl case pauses monitor sending, so only that message type
                // resumes it here.
                if (args.MessageType == Service.MessageCommonXcenter.Model.XcenterMessageType.AirControl)
                {
                    MonitorClient.Instance().ResumeMonitorDataSend(CLASSNAME);
                }
                // The failure reply names the package Method in brackets, so the caller can tell
                // which request failed.
                ReturnResult(args.Package, new Service.MessageCommonXcenter.Model.TreatmentResult(false, "接收数据异常[" + args.Package.Method + "]"));
            }
        }

        /// <summary>
        /// 发送数据给主程序
        /// </summary>
        private void ReturnResult(Service.MessageCommonXcenter.Model.XcenterPackage package, Service.MessageCommonXcenter.Model.TreatmentResult result)
        {
            // A null result from a worker is turned into an explicit failure, so the caller still
            // receives a response.
            if (result == null)
            {
                result = new Service.MessageCommonXcenter.Model.TreatmentResult(false, "调用业务接口失败，未正常返回结果");
            }

            // 如果直接发送错误响应
            if (!result.ResultStatus.Success)
            {
                // Failures are only logged here; the response is sent whatever the result.
                SystemLogCtrl.Error("TransferStation >> ReturnResult >> 业务处理失败：【" + package.Method + "】【" + result.Message + "】");
            }
            // 使用指定的端口获取客户端通知对象
            Service.MessageCommonXcenter.Model.XcenterNotify notify = package.GetNotify();
            // The result is copied onto the notify object taken from the original package before
            // sending, so the response is addressed back to the requester.
            notify.UpdateData(result);

            // 发送响应
            BLL.XcenterContext.SendMessageResponse(notify);
        }
        /// <summary>
        /// 发送数据给主程序（亮色调节数据）
        /// </summary>
        private void ReturnResultData(Service.MessageCommonXcenter.Model.XcenterPackage package, XcenterModelBase.BrightnessConfigInfo result)
        {
            // 使用指定的端口获取客户端通知对象
            Service.MessageCommonXcenter.Model.XcenterNotify notify = package.GetNotify();
            // Unlike ReturnResult there is no null check, so a null config object fails when its
            // Message is read.
            notify.Data = result;
            notify.Error = result.Message;
            // Whole seconds since the Unix epoch; the cast to long drops the fraction, so 1.9
            // seconds becomes 1.
            notify.Timestamp = (long)(DateTimeOffset.UtcNow - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalSeconds;

            // 发送响应
            BLL.XcenterContext.SendMessageResponse(notify);
        }
        /// <summary>
        /// 发送事件数据给主程序
        /// </summary>
        private void ReturnResultEvent(Service.MessageCommonXcenter.Model.XcenterPackage package, Service.MessageCommonXcenter.Model.TreatmentResult result, Service.MessageCommonXcenter.Model.XcenterMessageType messageType)
        {
            // The same null-to-failure substitution as in ReturnResult, so every event carries a
            // result.
            if (result == null)
            {
                result = new Service.MessageCommonXcenter.Model.TreatmentResult(false, "调用业务接口失败，未正常返回结果");
            }


            // 如果直接发送错误响应
            if (!result.ResultStatus.Success)
            {
                SystemLogCtrl.Error("TransferStation >> ReturnResultEvent >> 业务处理失败：【" + package.Method + "】【" + result.Message + "】");
            }
            // 使用指定的端口获取客户端通知对象
            Service.MessageCommonXcenter.Model.XcenterNotify notify = package.GetNotify();
            notify.UpdateData(result);
            // Overwrites the request's Method with the event name, such as AirControl_02. The
            // notify then goes out through SendMessageEvent instead of SendMessageResponse.
            notify.Method = messageType.ToString();
            // 发送响应
            BLL.XcenterContext.SendMessageEvent(notify);
        }
    }
}
