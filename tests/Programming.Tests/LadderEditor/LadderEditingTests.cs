using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo;
using Xunit;

namespace Programming.Tests.LadderEditor
{
    /// <summary>
    /// The ladder job through the model that the ladder editor's canvas (139's LadderCanvasVM) drives.
    /// LadderCanvasVM is itself a WPF control (a Canvas holding the editors, popups and their placement
    /// types) that Mono's WPF stand-in cannot load, so the calls it makes on GraphicProgCanvasData are
    /// made here in the same order, with the editor's callbacks answered by a stand-in of the canvas.
    /// </summary>
    public class LadderEditingTests
    {
        /// <summary>
        /// The callbacks that the ladder canvas view model answers in the editor (IGraphicEventObject,
        /// IProjectEventObject): TON is the one function block of the project's library; every other
        /// query answers its type's default.
        /// </summary>
        private class EditorSide : RealProxy
        {
            private readonly bool isTransition;
            public EditorSide(Type type, bool isTransition = false) : base(type) { this.isTransition = isTransition; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var ret = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object value = ret == typeof(void) || !ret.IsValueType ? null : Activator.CreateInstance(ret);
                var args = call.Args;
                if (call.MethodName == "OnIsTransitionHandler") value = isTransition;
                if (call.MethodName == "OnTryGetFbPouParametersByNameHandler" && (string)args[0] == "TON")
                {
                    args[1] = new List<BlockParameter> { new BlockParameter { Name = "IN" }, new BlockParameter { Name = "PT" } };
                    args[2] = new List<BlockParameter> { new BlockParameter { Name = "Q" }, new BlockParameter { Name = "ET" } };
                    args[3] = false;
                    value = true;
                }
                return new ReturnMessage(value, args, args.Length, call.LogicalCallContext, call);
            }
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private static GraphicProgCanvasData NewCanvas(bool isTransition = false)
        {
            // The contacts and coils queue a colour refresh on the application's dispatcher.
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application();
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
            var canvas = new GraphicProgCanvasData();
            canvas.EventObject = (IGraphicEventObject)new EditorSide(typeof(IGraphicEventObject), isTransition).GetTransparentProxy();
            canvas.ProjectEventObject = (IProjectEventObject)new EditorSide(typeof(IProjectEventObject)).GetTransparentProxy();
            canvas.UndoableActionManager = new UndoableActionManager();
            canvas.Rules = new LdProgEditingRules();
            return canvas;
        }

        private static NetworkCanvasData AddRung(GraphicProgCanvasData canvas)
        {
            // As the ladder canvas's AddNetwork: a new network inserted through undo/redo after the current one.
            var rung = new NetworkCanvasData(PelreLin.DranoVel.Programming.Model.Utilities.GetUUID(), canvas.GraphicalSize.Width, canvas);
            canvas.InsertNetworkUseUndoRedo(rung, INSERT_DIRECTION.INSERT_END, false, false);
            return rung;
        }

        private static List<string> Parts(NetworkCanvasData rung) =>
            rung.BlockObjs().OfType<BlockBase>().Select(b => b.GetBlockObjs().First().GetType().Name).ToList();

        [Fact]
        public void LadderJob_RungContactCoilBlockAndBranch_UndoRedoAndCut()
        {
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            Assert.Single(canvas.Networks());

            var contact = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");
            var coil = canvas.InsertCoilUseUndoRedo(rung, COIL_TYPE.CT_OUT, contact.ID, HIT_TYPE.NODE, "Y0");
            var timer = canvas.InsertBlockUseUndoRedo(rung, new BlockInfo("TON", true, true), contact.ID, HIT_TYPE.NODE, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK);
            var branch = canvas.InsertBranchUndoRedo(rung, VERTICAL_LINE_TYPE.VL_OPEN_BRANCH, contact.ID, HIT_TYPE.BOTTOM);
            Assert.NotNull(coil);
            Assert.NotNull(timer);
            Assert.NotNull(branch);
            Assert.Equal(new[] { "ObjContact", "ObjCoil", "ObjBlock", "ObjOpenBranch" }, Parts(rung));

            // Undo takes back the branch and the block; redo puts the block back.
            canvas.Undo();
            canvas.Undo();
            Assert.Equal(new[] { "ObjContact", "ObjCoil" }, Parts(rung));
            canvas.Redo();
            Assert.Equal(new[] { "ObjContact", "ObjCoil", "ObjBlock" }, Parts(rung));

            // Cut: the coil is deleted through undo/redo.
            Assert.True(canvas.DeleteBlockUseUndoRedo(rung, coil.ID));
            Assert.Equal(new[] { "ObjContact", "ObjBlock" }, Parts(rung));

            // Cut the rung.
            canvas.DeleteNetworksUseUndoRedo(new List<long> { rung.ID });
            Assert.Empty(canvas.Networks());
        }

        [Fact]
        public void TabIntoAFunctionBlock_OpensTheEditorOfItsFirstPin()
        {
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            var contact = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");
            canvas.InsertBlockUseUndoRedo(rung, new BlockInfo("TON", true, true), contact.ID, HIT_TYPE.NODE, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK);

            // As the ladder canvas does on Tab from the contact: the block is highlighted and its pin's editor opens.
            Assert.True(canvas.MoveToNextBlockEditor(rung, contact.ID, string.Empty));
        }

        [Fact]
        public void CopiedContact_PastedRightOfAContact_StandsBesideIt()
        {
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            var x0 = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");
            // The clipboard's blocks, as the ladder canvas takes them from its scratch network.
            var scratch = AddRung(canvas);
            canvas.InsertSeriesSwitchUseUndoRedo(scratch, CONTACT_TYPE.ST_OPEN, scratch.ID, HIT_TYPE.HT_NETWORK_HIT, "X1");
            scratch.UpdateBlocksID();
            var copied = scratch.TakeBlockObjs();

            // As the paste action does: the copied blocks go right of the contact that has focus.
            Assert.True(canvas.PasteBlocks(rung, x0.ID, INSERT_DIRECTION.MOVE_RIGHT, copied));
            Assert.Equal(new[] { "ObjContact", "ObjContact" }, Parts(rung));
        }

        [Fact]
        public void VerticalLineBetweenTwoSeriesBlocks_IsNotDrawn_AndTheRungStays()
        {
            // The contact and the coil stand in series on the rung: they share no parent to regroup in.
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            var contact = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");
            var coil = canvas.InsertCoilUseUndoRedo(rung, COIL_TYPE.CT_OUT, contact.ID, HIT_TYPE.NODE, "Y0");

            Assert.False(canvas.AddVerticalLineUseUndoRedo(rung.ID, contact.ID, HIT_TYPE.BOTTOM, coil.ID, HIT_TYPE.BOTTOM));
            Assert.Equal(new[] { "ObjContact", "ObjCoil" }, Parts(rung));
        }

        [Fact]
        public void UndoOfARecordedBlockAdd_DeletesTheBlock_AndThenReachesTheStepBefore()
        {
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            var contact = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");
            var manager = new UndoRedoManager { IsEnableManager = true };
            var undone = new List<string>();
            manager.OnUnRedoToDeleteNetworkEvent += id => { undone.Add("network " + id); return true; };
            manager.OnUnRedoToDeleteBlockEvent += (networkID, blockID) => { undone.Add("block " + blockID); return true; };
            manager.AddNetwork(rung, 0, INSERT_DIRECTION.IDIR_UP);
            manager.AddBlock(rung.ID, contact, rung.ID, INSERT_DIRECTION.IDIR_EMPTY);

            manager.Undo();
            manager.Undo();
            Assert.Equal(new[] { "block " + contact.ID, "network " + rung.ID }, undone);
        }

        [Fact]
        public void CoilLeftOfAContact_IsRefused_ByTheLadderEditingRules()
        {
            // Left of a contact only inputs stand (contacts, blocks); coils go to the rung's tail.
            var canvas = NewCanvas();
            var rung = AddRung(canvas);
            var contact = canvas.InsertSeriesSwitchUseUndoRedo(rung, CONTACT_TYPE.ST_OPEN, rung.ID, HIT_TYPE.HT_NETWORK_HIT, "X0");

            Assert.False(canvas.IsValidNetworkTailInsertion(HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, OBJECT_TYPE.OBJECT_COIL));
            Assert.True(canvas.IsValidNetworkTailInsertion(HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, OBJECT_TYPE.OBJECT_CONTACT));
            Assert.True(canvas.IsOutLinkBlockHandler(OBJECT_TYPE.OBJECT_COIL));
            Assert.False(canvas.IsOutLinkBlockHandler(OBJECT_TYPE.OBJECT_CONTACT));
        }
    }
}
