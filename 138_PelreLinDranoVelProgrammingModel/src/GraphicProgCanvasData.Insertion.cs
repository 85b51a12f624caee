/*
 * Inserts and deletes networks on a graphic program canvas, inserts contacts, coils, inline
 * blocks, jumps, triggers and other blocks into a network, and moves keyboard focus between
 * networks. Each public "UseUndoRedo" entry point records an undoable action on
 * UndoableActionManager when no action is replaying, no network paste is running and the host is
 * not loading content only; otherwise it calls the matching direct Insert method, which hands the
 * work to NetworkCanvasData and records nothing. When a recorded action yields no block or no
 * result, it is removed again from the history. Network insertion and deletion also keep
 * selection, layout, comment folding and head numbers in step.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Programming.Model
{
	public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction, IGraphicLangAddressUsages, INetworkEventObject, IDisposable
	{
		#region Methods
		
		/// <summary>
		/// Outside reloads and content-only loading, the insertion becomes an
		/// AddNetworkUndoableAction built with the current index, so it can be undone. Otherwise
		/// InsertNetwork is called directly with isInsert true and isFromPaste false, and nothing
		/// enters the undo history.
		/// </summary>
		public virtual void InsertNetworkUseUndoRedo(INetwork newNetwork, INSERT_DIRECTION posFlag, bool isCopy, bool isReload, bool isFromPaste = false)
		{
			if (!isReload && !eventObject.OnIsLoadContentOnlyHandler())
			{
				this.UndoableActionManager.RecordAction(new AddNetworkUndoableAction(this, newNetwork as NetworkCanvasData, posFlag, this.CurrentNetworkIndex, isCopy, isFromPaste));
			}
			else
			{
				InsertNetwork(newNetwork, posFlag, this.CurrentNetworkIndex, true, isCopy, isReload, false);
			}
		}

		/// <summary>
		/// currentIndex is turned into a network ID that anchors the insert position. The
		/// currNetworkIndex field is read before it is overwritten, so the previously current
		/// network can be unselected later. The method returns whatever network the list helper
		/// reports as the insert position, not necessarily newNetwork.
		/// </summary>
		public virtual INetwork InsertNetwork(INetwork newNetwork, INSERT_DIRECTION posFlag, int currentIndex, bool isInsert, bool isCopy, bool isReload, bool isFromPaste)
		{
			int index = 0;
			long networkID = FindNetworkIDByIndex(currentIndex);
			INetwork currNetwork = null;
			// The old current network is captured here because both branches below change
			// currNetworkIndex.
			if (currNetworkIndex >= 0)
			{
				currNetwork = FindNetworkByIndex(currNetworkIndex);
			}
			INetwork insertPosNetwork = null;
			INetwork nextAddressNetwork = null;

			// With isInsert the network is placed relative to the anchor by posFlag, and the
			// current index is then found from the new network's ID. Otherwise AddNetwork appends
			// it and updates currNetworkIndex through its ref parameter. Either way index receives
			// the position that CreateNetworkCanvasData uses below.
			if (isInsert)
			{
				insertPosNetwork = InsertNetwork(this.networks, newNetwork, networkID, posFlag, ref index, ref nextAddressNetwork);
				currNetworkIndex = FindNetworkIndexByID(newNetwork.ID);
			}
			else
			{
				insertPosNetwork = AddNetwork(this.networks, newNetwork, ref currNetworkIndex, ref index);
			}

			// Model events are bound on every path, whether the network is a copy, a reload or a
			// paste.
			BindingNetworkModelEvents(newNetwork as NetworkCanvasData);
			// A copy gets its block layout computed from point (0,0). Any other network gets new
			// canvas data, linked to the neighbour reported by the insert helper.
			if (isCopy)
			{
				Point loc = new Point(0, 0);
				LayoutCalculator.CalculateNetworkBlocksCanvasData(this, newNetwork as NetworkCanvasData, ref loc, -1, false, false, false);
			}
			else
			{
				NetworkCanvasData nextNetwork = null;
				// When the new network ends up at index 0, no neighbour is passed and nextNetwork
				// stays null.
				if (currNetworkIndex != 0)
				{
					nextNetwork = (nextAddressNetwork as NetworkCanvasData);
				}
				CreateNetworkCanvasData(newNetwork as NetworkCanvasData, nextNetwork, index);
			}
			// Reloads and pastes skip the relayout of later networks, the selection change and the
			// content-modified notice.
			if (!isReload && !isFromPaste)
			{
				// Unless the new network is the first one, the networks after it are laid out
				// again, and the resulting size is reported together with RealBoundary.
				if (!IsInsertFirstNetwork())
				{
					Size size = LayoutCalculator.UpdateRemainingNetworks(this, newNetwork.ID);
					eventObject.OnGraphicalSizeChangedHandler(size, RealBoundary);
				}

				// Selection moves from the network that was current before the insert to the new
				// one.
				if (currNetwork != null)
				{
					UnSelectNetworkByUUID(currNetwork.ID);
				}
				SelectNetworkByUUID(newNetwork.ID, true);

				eventObject.OnContentModifiedByOperationHandler();
			}
			
			// The folding calls pair false with IsShowVarComment and true with
			// IsShowRegisterComment, so both kinds of block comment on the new network follow the
			// canvas-wide flags. This runs even for reloads and pastes.
			if (IsShowVarComment)
			{
				(newNetwork as NetworkCanvasData).FoldingOutBlocksComment(false);
			}
			else
			{
				(newNetwork as NetworkCanvasData).FoldingInBlocksComment(false);
			}

			if (IsShowRegisterComment)
			{
				(newNetwork as NetworkCanvasData).FoldingOutBlocksComment(true);
			}
			else
			{
				(newNetwork as NetworkCanvasData).FoldingInBlocksComment(true);
			}
			(newNetwork as NetworkCanvasData).IsShowNetworkComment = IsShowNetworkComment;

			return insertPosNetwork;
		}

		/// <summary>
		/// Lets callers outside the host event object raise the content-modified notice.
		/// </summary>
		public void OnContentModifiedByOperation()
		{
			eventObject.OnContentModifiedByOperationHandler();
		}

		/// <summary>
		/// Only splices the list into networks at CurrIndex and returns the last inserted element.
		/// Nothing else happens here: no event binding, layout, selection or undo recording. An
		/// empty list makes the final indexing throw ArgumentOutOfRangeException.
		/// </summary>
		public virtual INetwork InsertNetworks(List<NetworkCanvasData> newNetworks, int CurrIndex, INSERT_DIRECTION posFlag)
		{
			networks.InsertRange(CurrIndex, newNetworks);
			return newNetworks[newNetworks.Count - 1];
		}

		/// <summary>
		/// The whole ID list goes into one DeleteNetworksUndoableAction.
		/// </summary>
		public virtual void DeleteNetworksUseUndoRedo(List<long> networksID)
		{
			this.UndoableActionManager.RecordAction(new DeleteNetworksUndoableAction(this, networksID));
		}
		
		public virtual void DeleteNetworkUseUndoRedo(long networkID)
		{
			// The `as` cast gives null when no NetworkCanvasData has this ID, and that null is
			// what the action receives.
			NetworkCanvasData deletedNetwork = FindNetworkByUUID(networkID) as NetworkCanvasData;
			this.UndoableActionManager.RecordAction(new DeleteNetworkUndoableAction(this, deletedNetwork));
		}

		/// <summary>
		/// The replace runs through a recorded action so it can be undone. If it matched nothing,
		/// the action is dropped from the history, so an empty replace leaves no undo step.
		/// </summary>
		public virtual IEnumerable<IFindResultInfo> ReplaceAllUseUndoRedo(IFindReplaceInfo info)
		{
			ReplaceAllUndoableAction replaceAllAction = new ReplaceAllUndoableAction(this, info);
			this.UndoableActionManager.RecordAction(replaceAllAction);
			List<IFindResultInfo> results = new List<IFindResultInfo>();
			if(replaceAllAction.Results.Count==0)
			{
				this.UndoableActionManager.RemoveLastAction();
			}
			else
			{
				// Results are copied into a fresh list. The synchronous dispatcher call makes WPF
				// requery command CanExecute states on the UI thread.
				results.AddRange(replaceAllAction.Results);
				//更新UI
				Application.Current.Dispatcher.Invoke(new System.Action(() => {CommandManager.InvalidateRequerySuggested (); }));
			}
			return results;
		}
		
		/// <summary>
		/// The next focus candidate and the selected state are both looked up while the network is
		/// still in the list. Focus moves to the candidate only if the deleted network was
		/// selected. The delete notice fires before base.DeleteNetwork removes the network, and the
		/// network that the base returns is the one whose blocks are cleared.
		/// </summary>
		public virtual INetwork DeleteNetwork(INetwork network, bool bDelAllBlocks=true)
		{
			INetwork delNetwork = network;
			if (delNetwork != null)
			{
				IObject arcingNetwork = FindNextFocusNetworkByDeleteNetwork(delNetwork.ID);
				bool isDeleteSelected = false;
				if (delNetwork != null)
				{
					isDeleteSelected = CheckAndUnSelectNetwork(delNetwork.ID);
				}
				eventObject.OnDeleteNetworkHandler(delNetwork.ID);
				delNetwork = base.DeleteNetwork(delNetwork.ID);

				if (arcingNetwork != null && isDeleteSelected)
				{
					SelectNetworkByUUID(arcingNetwork.ID, true);
				}
				
				if (bDelAllBlocks)
				{
 				   (delNetwork as NetworkCanvasData).DeleteAllBlocks(false);
				}
				eventObject.OnContentModifiedByOperationHandler();
			}

			// Renumbering runs even when the network argument was null.
			UpdateHeadNumber();

			return delNetwork;
		}

		/// <summary>
		/// Numbers heads from 1 in list order. Every NetworkCanvasData uses up a number, even one
		/// without a Head. For example, A (head), B (no head), C (head) become A=1 and C=3.
		/// </summary>
		private void UpdateHeadNumber()
		{
			int number = 1;
			foreach (var network in Networks())
			{
				if (network is NetworkCanvasData)
				{
					if ((network as NetworkCanvasData).Head != null)
					{
						(network as NetworkCanvasData).Head.Number = number;
					}

					number++;
				}
			}
		}
		
		/// <summary>
		/// Scans the networks in order. mainNetwork is the first selected one, and subNetwork is
		/// the last selected one after it, overwritten on each later hit. With selections at
		/// positions 1, 3 and 4, main is position 1 and sub is position 4. An ID of 0 means "none":
		/// both nonzero IDs are appended to the ref list.
		/// </summary>
		private long GetCandidateFocusNetworkIDAfterUndoDeleteNetworks(ref List<long> candidateNetworksID)
		{
			long candidateNetworkId = 0;
			long mainNetwork = 0;
			long subNetwork = 0;
			bool isFirst = true;
			bool IsStart = false;
			foreach (NetworkCanvasData network in networks)
			{
				if (IsStart && network.IsSelected)
				{
					subNetwork = network.ID;
				}
				if (isFirst && network.IsSelected)
				{
					mainNetwork = network.ID;
					isFirst = false;
					IsStart = true;
				}
			}
			if (mainNetwork != 0)
			{
				candidateNetworksID.Add(mainNetwork);
			}
			if (subNetwork != 0)
			{
				candidateNetworksID.Add(subNetwork);
			}

			// If the first network is not selected, the first selected network becomes the
			// candidate. Otherwise the later selected one does, which is 0 when network 0 is the
			// only selection.
			if (!(networks[0] as NetworkCanvasData).IsSelected)
			{
				candidateNetworkId = mainNetwork;
			}
			else
			{
				candidateNetworkId = subNetwork;
			}
			return candidateNetworkId;
		}

		/// <summary>
		/// A null list returns at once, and an empty list records nothing.
		/// </summary>
		public void DeleteNetworksUseUndoRedo(List<long> networksID, IObject nextFocusNetwork = null)
		{
			if (networksID == null)
			{
				return;
			}

			if (networksID.Any())
			{
				// Every action recorded until CommitTransaction belongs to one transaction. That
				// covers a focus action before the delete and another after it, with the same
				// candidate and next-focus IDs.
				this.UndoableActionManager.CreateTransaction (false);
				List<long> candidateNetworksID = new List<long>();
				long candidateNetworkId = GetCandidateFocusNetworkIDAfterUndoDeleteNetworks(ref candidateNetworksID);

				long nextFocusNetworkID = nextFocusNetwork == null ? 0 : nextFocusNetwork.ID;
				FocusOnNetworkUseUndoRedo(candidateNetworkId, nextFocusNetworkID);

				// With a single argument, overload resolution picks the one-parameter overload
				// that records DeleteNetworksUndoableAction, so this is not a recursive call.
				DeleteNetworksUseUndoRedo(networksID);

				FocusOnNetworkUseUndoRedo(candidateNetworkId, nextFocusNetworkID);
				// BeginInvoke queues this check at Loaded priority. When the method is called on
				// the dispatcher's thread, the check runs after the transaction is committed. If
				// the deletion left no networks, a new empty network with the current width is
				// inserted after the current one through the undo path.
				Application.Current.Dispatcher.BeginInvoke(
					DispatcherPriority.Loaded, new System.Action(() =>
					{
						if (networks.Count == 0)
						{
							NetworkCanvasData network = new NetworkCanvasData(Utilities.GetUUID(), GraphicalSize.Width, this) { IsLoad = true };
							InsertNetworkUseUndoRedo(network, INSERT_DIRECTION.AFTER_THIS_ONE, false, false);
							// In transition mode, the host is also asked to add a transition
							// output to the new network.
							if (OnIsTransitionHandler())
							{
								eventObject.OnAddTransitionOutputHandler();
							}
						}
					}));

				this.UndoableActionManager.CommitTransaction ();
			}
		}
		
		public void OnAddTransitionOutputHandler()
		{
			eventObject.OnAddTransitionOutputHandler();
		}

		/// <summary>
		/// Focus first tries to move inside the current network. Only when that fails and the key
		/// is Up or Down does it move into the neighbouring network. For other keys, the first
		/// result is returned. An unknown networkID returns false and leaves focusNetworkID
		/// unchanged.
		/// </summary>
		public bool OnMoveToNextPositionByDirectionKey(KeyEventArgs e, long networkID, long blockID, Rect focusArea, ref long focusNetworkID)
		{
			bool isFocus = false;
			NetworkCanvasData nw = FindNetworkByUUID(networkID) as NetworkCanvasData;
			if ((nw != null))
			{
				isFocus = nw.OnMoveToNextPositionByDirectionKey(e, blockID, focusArea, true);
				if (!isFocus)
				{
					if (e.Key == Key.Up)
					{
						NetworkCanvasData previousNetwork = FindPreviousNetworkByUUID(networkID) as NetworkCanvasData;
						if (previousNetwork != null)
						{
							// An empty or folded neighbour cannot take block focus. Its ID is
							// handed back through focusNetworkID, and false is returned so the
							// caller focuses the network itself.
							if (previousNetwork.BlockObjs().Count == 0 || previousNetwork.IsFoldingIn())
							{
								focusNetworkID = previousNetwork.ID;
								isFocus = false;
							}
							else
							{
								// On each failure the probe steps 10 to the left until X no longer
								// exceeds the head width W. Starting at W+25, it tries W+25, W+15,
								// W+5 and W-5, then stops. Rect is a struct, so only the local
								// copy of focusArea changes.
								do 
								{
									isFocus = previousNetwork.OnMoveToNextPositionByDirectionKey(e, blockID, focusArea, false);
									// RET-783 (cursor xpos correction)
									if(!isFocus) 
									{
										if(focusArea.X > NetworkSize.HEAD_SIZE.Width)
										{
											focusArea.X -= 10; 
										}
										else
										{
											break;
										}
									}

								} while (!isFocus);
							}
						}
					}
					else if (e.Key == Key.Down)
					{
						NetworkCanvasData nextNetwork = FindNextNetworkByUUID(networkID) as NetworkCanvasData;
						// Besides existing, the next network must not be at index 0 before focus
						// moves into it.
						if (nextNetwork != null && FindNetworkIndexByID(nextNetwork.ID) > 0)
						{
							if (nextNetwork.BlockObjs().Count == 0 || nextNetwork.IsFoldingIn())
							{
								focusNetworkID = nextNetwork.ID;
								isFocus = false;
							}
							else
							{
								// This loop uses the same leftward stepping as the Up case.
								do
								{
									isFocus = nextNetwork.OnMoveToNextPositionByDirectionKey(e, blockID, focusArea, false);
									// RET-783 (cursor xpos correction)
	                     			if (!isFocus) 
	                     			{
                              			if(focusArea.X > NetworkSize.HEAD_SIZE.Width)
                              			{
	                                    	focusArea.X -= 10;
                              			}
                              			else
                              			{
	                                		break;
                              			}
	                     			}
								} while (!isFocus);
							}
						}
					}
				}
			}
			return isFocus;
		}

		/// <summary>
		/// The `?.` returns null when nw is null. A null network or an unknown block ID returns
		/// null without changing focus.
		/// </summary>
		public BlockBase OnFocusOnBlock(NetworkCanvasData nw, long blockID, bool isUpdateFocusOnly)
		{
			BlockBase block = nw?.FindBlockByUUID(blockID) as BlockBase;
			if (block != null)
			{
				OnFocusOnBlock(nw, block as BlockCanvasData, isUpdateFocusOnly);
			}
			return block;
		}

		private void OnFocusOnBlock(NetworkCanvasData nw, BlockCanvasData block, bool isUpdateFocusOnly)
		{
			nw.OnFocusOnBlock(block, isUpdateFocusOnly);
		}

		/// <summary>
		/// While the layout calculator is still loading content, this returns null and focuses
		/// nothing. Otherwise it behaves like OnFocusOnBlock.
		/// </summary>
		public BlockBase OnFocusOnPreviousBlock(NetworkCanvasData nw, long blockID, bool isUpdateFocusOnly)
		{
			if (LayoutCalculator.IsLoadingContent())
			{
				return null;
			}
			BlockBase block = nw?.FindBlockByUUID(blockID) as BlockBase;
			if (block != null)
			{
				OnFocusOnPreviousBlock(nw, block as BlockCanvasData, isUpdateFocusOnly);
			}
			return block;
		}
		
		/// <summary>
		/// Calls the same network method as the private OnFocusOnBlock overload.
		/// </summary>
		private void OnFocusOnPreviousBlock(NetworkCanvasData nw, BlockCanvasData block, bool isUpdateFocusOnly)
		{
			nw.OnFocusOnBlock(block, isUpdateFocusOnly);
		}

		/// <summary>
		/// Puts the already-created block into a one-element list and pastes it at the selection.
		/// With one selected block, it is pasted beside that block with HIT_TYPE.NONE. With
		/// several, it is pasted across the range from the first to the last selected block.
		/// </summary>
		private BlockBase InsertBlockOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks, INSERT_DIRECTION direction, BlockBase insertBlock, XElement nwXml = null)
		{
			BlockBase currBlock = null;
			bool isDone = false;
			List<ObjectBase> blockObjs = new List<ObjectBase> { insertBlock };
			long newBlockID = 0;
			// Selected single.
			if (selectedBlocks.Count == 1)
			{
				isDone = PasteBlocksUseUndoRedo(nw, (selectedBlocks[0] as BlockBase).ID,
					direction, HIT_TYPE.NONE, blockObjs, ref newBlockID, nwXml);
			}
			// Selected range.
			else if (selectedBlocks.Count > 1)
			{
				isDone = PasteBlocksUseUndoRedo(nw, (selectedBlocks[0] as BlockBase).ID,
					(selectedBlocks[selectedBlocks.Count - 1] as BlockBase).ID, direction, blockObjs, nwXml, 0);
			}
			
			// On success the new block is focused and returned. In every other case, including an
			// empty selection where no paste ran, the last action in the undo history is removed
			// and null is returned.
			if (isDone)
			{
				nw.OnFocusOnBlock(insertBlock as BlockCanvasData, true);
				currBlock = insertBlock;
			}
			else
			{
				this.UndoableActionManager.RemoveLastAction();
				currBlock = null;
			}

			return currBlock;
		}

		public BlockBase InsertSeriesSwitchOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks,
			CONTACT_TYPE switchType, HIT_TYPE currHitType, string value = "", XElement nwXml = null)
		{
			// The insert direction comes from the hit type. The new contact is created up front
			// and then pasted through the shared group helper.
			INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
			BlockBase insertSeriesSwitch = nw.CreateSeriesSwitch(switchType, value);

			return InsertBlockOnGroupBlockUseUndoRedo(nw, selectedBlocks, direction, insertSeriesSwitch, nwXml);
		}

		/// <summary>
		/// The undo path is used only when no action is replaying, no network paste is running and
		/// the host is not in content-only loading. This keeps replays and loads from recording new
		/// undo steps. If the recorded action produced no block, it is removed again, so a failed
		/// insert leaves no undo step and null is returned.
		/// </summary>
		public BlockBase InsertSeriesSwitchUseUndoRedo(NetworkCanvasData nw, CONTACT_TYPE switchType, long currHitObjID,
			HIT_TYPE currHitType, string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;
			if (!this.UndoableActionManager.ActionIsExecuting
				&& !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				// A branch hit, or a hit on a branch block, records the absolute index path of
				// that branch in the hit direction. A hit on the network itself records the
				// network's default index. Any other hit leaves the list null.
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID,
						Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}
				
				CreateBlockParameter parameter = new CreateBlockParameter
				{
					SwitchType = switchType,
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					Value = value,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};
				
				AddContactUndoableAction addSeriesSwitchAction = new AddContactUndoableAction(this, nw.ID, parameter);
				this.UndoableActionManager.RecordAction(addSeriesSwitchAction);
				
				if (addSeriesSwitchAction.Block == null)
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addSeriesSwitchAction.Block;
			}
			else
			{
				// The direct path passes no position index list.
				newblock = InsertSeriesSwitch(nw, switchType, currHitObjID, currHitType, value, isCalcuateCanvas, blockID);
			}
			
			return newblock;
		}

		/// <summary>
		/// Passes straight through to the network, with an optional explicit position index list.
		/// </summary>
		public BlockBase InsertSeriesSwitch(NetworkCanvasData nw, CONTACT_TYPE switchType, long currHitObjID,
			HIT_TYPE currHitType, string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
		{
			return nw.InsertSeriesSwitch(switchType, currHitObjID, currHitType, value, isCalcuateCanvas, blockID, posIndexList);
		}

		public BlockBase InsertCoilOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks,
			COIL_TYPE coilType, HIT_TYPE currHitType, string value = "", XElement nwXml = null)
		{
			INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
			BlockBase insertCoil = nw.CreateCoil(coilType, value, false);

			return InsertBlockOnGroupBlockUseUndoRedo(nw, selectedBlocks, direction, insertCoil, nwXml);
		}

		/// <summary>
		/// The coil is read-only when the caller says so, or when the host reports transition mode.
		/// The same flag reaches both the recorded action and the direct insert.
		/// </summary>
		public BlockBase InsertCoilUseUndoRedo(NetworkCanvasData nw, COIL_TYPE coilType, long currHitObjID, HIT_TYPE currHitType, string value = "", bool isReadOnly = false, bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;
			if (!isReadOnly)
			{
				isReadOnly = OnIsTransitionHandler();
			}

			if (!this.UndoableActionManager.ActionIsExecuting && !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID, Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}

				CreateBlockParameter parameter = new CreateBlockParameter
				{
					CoilType = coilType,
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					Value = value,
					IsReadOnly = isReadOnly,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};

				AddCoilUndoableAction addCoil = new AddCoilUndoableAction(this, nw.ID, parameter);
				this.UndoableActionManager.RecordAction(addCoil);
				if (addCoil.Block == null)
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addCoil.Block;
			}
			else
			{
				newblock = InsertCoil(nw, coilType, currHitObjID, currHitType, value, isReadOnly, isCalcuateCanvas, blockID);
			}
			
			return newblock;
		}

		public BlockBase InsertCoil(NetworkCanvasData nw, COIL_TYPE coilType, long currHitObjID,
			HIT_TYPE currHitType, string value = "", bool isReadOnly = false, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
		{
			return nw.InsertCoil(coilType, currHitObjID, currHitType, value, isReadOnly, isCalcuateCanvas, blockID, posIndexList);
		}

		/// <summary>
		/// The inline block's BlockInfo always has EN set. ENO is false when Rules treats
		/// GX_LD_INLINE_BLOCK as an out-link block, and true otherwise.
		/// </summary>
		public BlockBase InsertInlineBlockUseUndoRedo(NetworkCanvasData nw, long currHitObjID,
			HIT_TYPE currHitType, string typeName = "", string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;
			BlockInfo api = new BlockInfo(true, false);
			api.Name = typeName;
			api.Value = value;
			if (Rules.IsOutLinkBlock(OBJECT_TYPE.GX_LD_INLINE_BLOCK))
			{
				api.EN = true;
				api.ENO = false;
			}
			else
			{
				api.EN = true;
				api.ENO = true;
			}

			if (!this.UndoableActionManager.ActionIsExecuting
				&& !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID,
						Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}

				// Inline blocks are always created with INSTR_INLINE_BLOCK and
				// INLINE_BLOCK_TYPE.ST. The direct path below uses the same ST type.
				CreateBlockParameter parameter = new CreateBlockParameter
				{
					Api = api,
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					InstructionType = INSTRUCTION_TYPE.INSTR_INLINE_BLOCK,
					InlineBlockType = INLINE_BLOCK_TYPE.ST,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};
				
				AddInlineBlockUndoableAction addInlineBlockAction = new AddInlineBlockUndoableAction(this, nw.ID, parameter);
				this.UndoableActionManager.RecordAction(addInlineBlockAction);
			
				if (addInlineBlockAction.Block == null)
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addInlineBlockAction.Block;
			}
			else
			{
				newblock = InsertInlineBlock(nw, api, currHitObjID, currHitType, INLINE_BLOCK_TYPE.ST,
					isCalcuateCanvas, blockID);
			}
			
			return newblock;
		}

		/// <summary>
		/// A jump is created with the given value, then pasted at the selection through the shared
		/// group helper.
		/// </summary>
		public BlockBase InsertJumpOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks,
				HIT_TYPE currHitType, string value = "", XElement nwXml = null)
		{
			INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
			BlockBase insertJump = nw.CreateJump(value);

			return InsertBlockOnGroupBlockUseUndoRedo(nw, selectedBlocks, direction, insertJump, nwXml);
		}
		
		/// <summary>
		/// Follows the same record-or-direct pattern and index-list selection as
		/// InsertSeriesSwitchUseUndoRedo.
		/// </summary>
		public BlockBase InsertJumpUseUndoRedo(NetworkCanvasData nw, long currHitObjID, HIT_TYPE currHitType,
			string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;
			if (!this.UndoableActionManager.ActionIsExecuting && !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID, Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}

				CreateBlockParameter parameter = new CreateBlockParameter
				{
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					Value = value,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};
				
				AddJumpUndoableAction addJumpAction = new AddJumpUndoableAction(this, nw.ID, parameter);
				this.UndoableActionManager.RecordAction(addJumpAction);
				
				if (addJumpAction.Block == null)
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addJumpAction.Block;
			}
			else
			{
				newblock = InsertJump(nw, currHitObjID, currHitType, value, isCalcuateCanvas, blockID);
			}
			
			return newblock;
		}

		public BlockBase InsertJump(NetworkCanvasData nw, long currHitObjID, HIT_TYPE currHitType,
			string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
		{
			return nw.InsertJump(currHitObjID, currHitType, value, isCalcuateCanvas, blockID, posIndexList);
		}

		public BlockBase InsertTriggerOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks,
			TRIGGER_TYPE triggerType, HIT_TYPE currHitType, bool isFB = false, XElement nwXml = null)
		{
			INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
			BlockBase insertTrigger = nw.CreateTrigger(triggerType);
			// With isFB the block is a function-block trigger created with the literal value
			// shown. Otherwise it is a plain trigger of triggerType.
			if (isFB)
			{
				insertTrigger = nw.CreateTriggerFb(triggerType, "???");
			}
			else
			{
				insertTrigger = nw.CreateTrigger(triggerType);
			}

			return InsertBlockOnGroupBlockUseUndoRedo(nw, selectedBlocks, direction, insertTrigger, nwXml);
		}
		
		/// <summary>
		/// The recorded action receives isFB and decides the trigger kind itself. The direct path
		/// chooses between an FB trigger, which uses value, and a plain trigger, which ignores
		/// value.
		/// </summary>
		public BlockBase InsertTriggerUseUndoRedo(NetworkCanvasData nw, TRIGGER_TYPE triggerType, long currHitObjID,
			HIT_TYPE currHitType, string value = "", bool isFB = false, bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;
			if (!this.UndoableActionManager.ActionIsExecuting && !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID, Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}

				CreateBlockParameter parameter = new CreateBlockParameter
				{
					TriggerType = triggerType,
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					Value = value,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};
				
				AddTriggerUndoableAction addTriggerAction = new AddTriggerUndoableAction(this, nw.ID, parameter, isFB);
				this.UndoableActionManager.RecordAction(addTriggerAction);
				
				if (addTriggerAction.Block == null)
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addTriggerAction.Block;
			}
			else if (isFB)
			{
				newblock = InsertTriggerFb(nw, triggerType, currHitObjID, currHitType, value, isCalcuateCanvas, blockID);
			}
			else
			{
				newblock = InsertTrigger(nw, triggerType, currHitObjID, currHitType, isCalcuateCanvas, blockID);
			}

			// This check runs after either path. When the host reports no LD_TOOL_BLOCK_FB_TRIGGER
			// tool and the new block has a trigger type other than TRIGGER_NONE, the block is
			// marked invalid.
			if (newblock != null && !eventObject.OnIsToolExisted(LDToolPattern.LD_TOOL_BLOCK_FB_TRIGGER)
				&& (newblock as BlockCanvasData).TriggerType(newblock) != TRIGGER_TYPE.TRIGGER_NONE)
			{
				BlockCanvasData.SetBlockValidState(newblock as BlockCanvasData, false);
			}
			return newblock;
		}
		
		public BlockBase InsertTrigger(NetworkCanvasData nw, TRIGGER_TYPE triggerType, long currHitObjID,
			HIT_TYPE currHitType, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
		{
			return nw.InsertTrigger(triggerType, currHitObjID, currHitType, isCalcuateCanvas, blockID, posIndexList);
		}
		
		public BlockBase InsertTriggerFb(NetworkCanvasData nw, TRIGGER_TYPE triggerType, long currHitObjID,
			HIT_TYPE currHitType, string value = "", bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
		{
			return nw.InsertTriggerFb(triggerType, currHitObjID, currHitType, value, isCalcuateCanvas, blockID, posIndexList);
		}

		/// <summary>
		/// Group insertion always builds a command block (INSTR_COMMAND_BLOCK) from the BlockInfo,
		/// whatever the BlockInfo describes.
		/// </summary>
		public BlockBase InsertBlockOnGroupBlockUseUndoRedo(NetworkCanvasData nw, List<ObjectBase> selectedBlocks,
			BlockInfo api, HIT_TYPE currHitType, XElement nwXml = null)
		{
			INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
			BlockBase insert_block = nw.CreateBlock(api, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK);

			return InsertBlockOnGroupBlockUseUndoRedo(nw, selectedBlocks, direction, insert_block, nwXml);
		}
		
		/// <summary>
		/// Single-point insertion defaults to INSTR_API_BLOCK. The caller may pass another
		/// instruction type, and it reaches both the recorded action and the direct InsertBlock
		/// call.
		/// </summary>
		public BlockBase InsertBlockUseUndoRedo(NetworkCanvasData nw, BlockInfo api, long currHitObjID, HIT_TYPE currHitType, 
			INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK, bool isCalcuateCanvas = true, Guid blockID = default(Guid))
		{
			BlockBase newblock = null;

			if (!this.UndoableActionManager.ActionIsExecuting && !this.PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
			{
				List<int> globalStartPosIndexList = null;
				if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
				{
					globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID,
						Utilities.GetDirection(currHitType, true));
				}
				else if (currHitObjID == nw.ID)
				{
					globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
				}

				CreateBlockParameter parameter = new CreateBlockParameter
				{
					Api = api,
					CurrHitObjID = currHitObjID,
					CurrHitType = currHitType,
					InstructionType = instr,
					IsCalcuateCanvas = isCalcuateCanvas,
					BlockGUID = blockID,
					GlobalStartPosIndexList = globalStartPosIndexList
				};
				
				AddBlockUndoableAction addBlockAction = new AddBlockUndoableAction(this, nw.ID, parameter);
				this.UndoableActionManager.RecordAction(addBlockAction);
				
				// As with the other block kinds, an action that produced no block is taken back
				// out of the history, and null is returned.
				if (addBlockAction.Block == null )
				{
					this.UndoableActionManager.RemoveLastAction();
				}
				
				newblock = addBlockAction.Block;
			}
			else
			{
				newblock = InsertBlock(nw, api, currHitObjID, currHitType, instr, isCalcuateCanvas, blockID);
			}
			
			return newblock;
		}

		#endregion
	}
}
