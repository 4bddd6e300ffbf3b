/*
 * Keeps a history of edits made to a scanned image held by GdPicture, and lets the view undo, redo
 * and replay them. Crop, deskew and rotate call the library on the image ID they are given. Only
 * when the library reports OK do they append a ScanAction to ScanActions and call
 * SaveGraphicState, which stores a cloned image in a ten-slot undo array. SaveAdjustedImage
 * records brightness and contrast values and snapshots the image in the same way. UndoAction and
 * RedoAction move through that array, flip ApplyAction on the matching ScanAction, return a stored
 * image ID and keep CanUndo and CanRedo current for binding. Redoactions reapplies every action
 * still marked ApplyAction to an image and snapshots the result.
 */
using GdPicture14;
using GdPicture14.WPF;
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace DorneLio
{

    public class MainViewModel : BaseModel
    {
        #region ObjectInstantiations

        /// <summary>
        /// The view model owns its own imaging instance, and the snapshot clones it makes are
        /// released through it.
        /// </summary>
        private GdPictureImaging oGdPictureImaging = new GdPictureImaging();

        // ReSharper disable once MemberCanBePrivate.Global - USED IN XAML Grid_ActionList
        private ObservableCollection<ScanAction> _scanactions = new ObservableCollection<ScanAction>();
        // ReSharper disable once UnusedMember.Global - Used IN XAML -> Grid_ActionList(ItemSource=ScanActions)
        public ObservableCollection<ScanAction> ScanActions
        {
            get
            {
                return _scanactions;
            }
            set
            {
                SetProperty(ref _scanactions, value);
            }
        }

        private ScanAction _thisscanaction;
        // ReSharper disable once UnusedMember.Global - Used IN XAML -> UserControl_Undo(DataContext=ThisScanAction)
        public ScanAction ThisScanAction
        {
            get
            {
                return _thisscanaction;
            }
            set
            {
                SetProperty(ref _thisscanaction, value);
            }
        }
        /// <summary>
        /// Number of snapshot slots; once all are filled, the oldest one is released to make room.
        /// </summary>
        private const int UNDO_LEVEL = 10;
        /// <summary>
        /// GdPicture image IDs of cloned snapshots, oldest first; 0 marks an empty slot, and
        /// UndoAction and RedoAction return 0 to mean no image.
        /// </summary>
        private int[] _arImagesUndo = new int[UNDO_LEVEL];
        /// <summary>
        /// Slot of the snapshot that matches the current image, or -1 before any snapshot is saved.
        /// </summary>
        private int _nUndoIDX = -1;
        /// <summary>
        /// Index in _scanactions of the last action still applied; undo moves it back and redo
        /// moves it forward.
        /// </summary>
        private int _currentaction = -1;
        private bool _canundo;
        // ReSharper disable once UnusedMember.Global - Used IN XAML -> UserControl_Undo(IsEnabled=CanUndo)
        public bool CanUndo
        {
            get
            {
                return _canundo;
            }
            set
            {
                SetProperty(ref _canundo, value);
            }
        }
        private bool _canredo;
        // ReSharper disable once UnusedMember.Global - Used IN XAML -> UserControl_Undo(IsEnabled=CanRedo)
        public bool CanRedo
        {
            get
            {
                return _canredo;
            }
            set
            {
                SetProperty(ref _canredo, value);
            }
        }
        #endregion

        public MainViewModel()
        {
        }

        /// <summary>
        /// Assigns the new collection through the property so that bindings see the fresh list,
        /// then resets the undo history.
        /// </summary>
        public void ResetAllEffects()
        {
            ScanActions = new ObservableCollection<ScanAction>();
            Clearundoredo();
        }

        /// <summary>
        /// Releases each filled snapshot slot above the current one, then clears both flags and
        /// sets both indices back to -1. From the start state (-1), this walks slots 0 to 9.
        /// </summary>
        public void Clearundoredo()
        {
            for (int sti = _nUndoIDX + 1; sti <= UNDO_LEVEL - 1; sti++)
            {
                if (_arImagesUndo[sti] != 0)
                {
                    oGdPictureImaging.ReleaseGdPictureImage(_arImagesUndo[sti]);
                    _arImagesUndo[sti] = 0;
                }
            }

            CanRedo = false;
            CanUndo = false;
            _nUndoIDX = -1;
            _currentaction = -1;
        }

        public string Cropimage(int _mimageid, GdViewer _gdv)
        {
            try
            {
                double cropT = 0;
                double cropL = 0;
                double cropW = 0;
                double cropH = 0;
                // The viewer fills left, top, width and height of the selected rectangle, in
                // document pixels, through the ref arguments.
                _gdv.GetRectCoordinatesOnDocumentPixel(ref cropL, ref cropT, ref cropW, ref cropH);
                // The backing field is set directly, so no change notification is raised for
                // ThisScanAction, and the field keeps this action even if the crop below fails.
                _thisscanaction = new ScanAction((int)enumScanActions.Crop)
                {
                    RectT = cropT,
                    RectL = cropL,
                    RectW = cropW,
                    RectH = cropH,
                    ApplyAction = true
                };
                // Convert.ToInt32 rounds to the nearest even number (10.5 gives 10, 11.5 gives
                // 12), while PerformAction truncates the same stored values when replaying.
                if (oGdPictureImaging.Crop(_mimageid, Convert.ToInt32(cropL), Convert.ToInt32(cropT), Convert.ToInt32(cropW),
                        Convert.ToInt32(cropH)) != GdPictureStatus.OK)
                {
                    // On a non-OK result the status name is returned, the action is not recorded
                    // and no snapshot is taken.
                    GdPictureStatus gpStatus = oGdPictureImaging.GetStat();
                    return (gpStatus.ToString());
                }
                else
                {
                    _scanactions.Add(_thisscanaction);
                    _currentaction = _scanactions.Count - 1;
                    // Removes the selection rectangle from the viewer once the crop has been
                    // applied.
                    _gdv.ClearRect();
                    SaveGraphicState(_mimageid);
                    // An empty string signals success to the caller, and "Error" signals a caught
                    // exception.
                    return ("");
                };
            }
            catch
            {
                return ("Error");
            }
        }

        /// <summary>
        /// Follows the same pattern as Cropimage: deskew first, then record and snapshot only on
        /// OK.
        /// </summary>
        public string Autodeskewimage(int _mimageid)
        {
            try
            {
                if (oGdPictureImaging.AutoDeskew(_mimageid) != GdPictureStatus.OK)
                {
                    GdPictureStatus gpStatus = oGdPictureImaging.GetStat();
                    return (gpStatus.ToString());
                }
                else
                {
                    _thisscanaction = new ScanAction((int)enumScanActions.Deskew) { ApplyAction = true };
                    _scanactions.Add(_thisscanaction);
                    _currentaction = _scanactions.Count - 1;
                    SaveGraphicState(_mimageid);
                    return ("");
                }
            }
            catch
            {
                return ("Error");
            }
        }

        /// <summary>
        /// Turns the image 90 degrees clockwise. Unlike the other edits it has no try block, so
        /// exceptions reach the caller.
        /// </summary>
        public string Rotateimage(int _mimageid)
        {
            if (oGdPictureImaging.Rotate(_mimageid, RotateFlipType.Rotate90FlipNone) != GdPictureStatus.OK)
            {
                GdPictureStatus gpStatus = oGdPictureImaging.GetStat();
                return (gpStatus.ToString());
            }
            else
            {
                _thisscanaction = new ScanAction((int)enumScanActions.Rotate) { ApplyAction = true };
                _scanactions.Add(_thisscanaction);
                _currentaction = _scanactions.Count - 1;
                SaveGraphicState(_mimageid);
                return ("");
            }
        }

        /// <summary>
        /// Records the brightness and contrast values without changing the image here; the snapshot
        /// stores the image exactly as it is passed in.
        /// </summary>
        public void SaveAdjustedImage(int _mimageid, int bvalue, int cvalue)
        {
            _thisscanaction = new ScanAction((int)enumScanActions.Adjust)
            {
                BValue = bvalue,
                CValue = cvalue,
                ApplyAction = true
            };
            _scanactions.Add(_thisscanaction);
            _currentaction = _scanactions.Count - 1;
            SaveGraphicState(_mimageid);
        }

        /// <summary>
        /// Pushes a clone of the image as the newest undo state. Any redo states above the new slot
        /// are released first, so a new edit discards them.
        /// </summary>
        public void SaveGraphicState(int _mimageid)
        {
            int intLoopctr;

            _nUndoIDX = _nUndoIDX + 1;//Increment index to store
            // When all ten slots are in use, the oldest clone is released and the rest shift down
            // one. Example: the index goes from 9 to 10, slot 0 is freed, slots 1-9 move to 0-8,
            // and the index is set back to 9 for the new clone.
            if (_nUndoIDX > UNDO_LEVEL - 1) // Check for max position
            { //if array is full, remove the first element from the array
                oGdPictureImaging.ReleaseGdPictureImage(_arImagesUndo[0]);
                for (intLoopctr = 0; intLoopctr <= UNDO_LEVEL - 2; intLoopctr++)
                {
                    _arImagesUndo[intLoopctr] = _arImagesUndo[intLoopctr + 1];
                }
                _nUndoIDX = UNDO_LEVEL - 1;
            }
            else
            {
                for (intLoopctr = _nUndoIDX + 1; intLoopctr <= UNDO_LEVEL - 1; intLoopctr++)
                {
                    if (_arImagesUndo[intLoopctr] != 0)
                    {
                        oGdPictureImaging.ReleaseGdPictureImage(_arImagesUndo[intLoopctr]);
                        _arImagesUndo[intLoopctr] = 0;
                    }
                }
            }

            _arImagesUndo[_nUndoIDX] = oGdPictureImaging.CreateClonedGdPictureImage(_mimageid);
            // Undo needs at least two snapshots, because the first save (index 0) has nothing
            // earlier to go back to.
            if (_nUndoIDX > 0)
                CanUndo = true;
            CanRedo = false;   //If a new image is added, set Redo buffer to 0
        }

        /// <summary>
        /// Steps back one snapshot and returns its ID, which is the stored clone itself rather than
        /// a copy; 0 means there is nothing to undo. Example: at index 2 it moves to 1 and returns
        /// slot 1, and CanUndo stays true if slot 0 is filled.
        /// </summary>
        public int UndoAction()
        {
            if (_nUndoIDX <= 0)
            {
                CanUndo = false;
                return 0;
            }

            try
            {
                // Marks the last applied action as not applied so that Redoactions skips it; an
                // exception here is swallowed and the snapshot index still moves.
                if (_scanactions.Count > _currentaction && _currentaction >= 0) { _scanactions[_currentaction].ApplyAction = false; _currentaction = _currentaction - 1; }
            }
            catch
            {
            }

            _nUndoIDX = _nUndoIDX - 1;
            CanRedo = true;
            if (_nUndoIDX <= 0)
            {
                CanUndo = false;
            }
            else if (_arImagesUndo[_nUndoIDX - 1] == 0)
            {
                CanUndo = false;
            }
            else
            {
                CanUndo = true;
            }
            return _arImagesUndo[_nUndoIDX];
        }

        /// <summary>
        /// Steps forward one snapshot and returns its ID. It returns 0 when already at the last
        /// slot or when the next slot is empty.
        /// </summary>
        public int RedoAction()
        {

            if (_nUndoIDX >= UNDO_LEVEL - 1)
            {
                CanRedo = false;
                return 0;
            }

            if (_arImagesUndo[_nUndoIDX + 1] == 0)
            {
                CanRedo = false;
                return 0;
            }

            try
            {
                // Marks the next recorded action as applied again, keeping the action list in step
                // with the snapshot index.
                if (_currentaction < _scanactions.Count - 1) { _currentaction = _currentaction + 1; _scanactions[_currentaction].ApplyAction = true; }
            }
            catch
            {
            }

            _nUndoIDX = _nUndoIDX + 1;
            CanUndo = true;
            // CanRedo stays true only while a further filled slot lies ahead.
            if (_nUndoIDX == UNDO_LEVEL - 1)
            {
                CanRedo = false;
            }
            else if (_arImagesUndo[_nUndoIDX + 1] == 0)
            {
                CanRedo = false;
            }
            else
            {
                CanRedo = true;
            }
            return _arImagesUndo[_nUndoIDX];
        }

        /// <summary>
        /// Replays the whole list in order on the given image; PerformAction skips actions marked
        /// not applied, so undone edits are left out. The result is saved as a new snapshot, which
        /// also releases any redo states above it.
        /// </summary>
        public void Redoactions(int _mimageid)
        {
            for (int intactionctr = 0; intactionctr <= _scanactions.Count - 1; intactionctr++)
            {
                _scanactions[intactionctr].PerformAction(_mimageid);
            }
            SaveGraphicState(_mimageid);
        }
    }

    /// <summary>
    /// One recorded edit: its kind, the crop rectangle or brightness and contrast values it used,
    /// and whether it is currently applied.
    /// </summary>
    public class ScanAction : BaseModel
    {
        #region ObjectInstantiations

        /// <summary>
        /// Each action has its own imaging instance, used by PerformAction.
        /// </summary>
        private GdPictureImaging oGdPictureImaging = new GdPictureImaging();
        private int _intActionType;
        public int IntActionType { get { return _intActionType; } set { SetProperty(ref _intActionType, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private double _rectL;
        public double RectL { get { return _rectL; } set { SetProperty(ref _rectL, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private double _rectT;
        public double RectT { get { return _rectT; } set { SetProperty(ref _rectT, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private double _rectW;
        public double RectW { get { return _rectW; } set { SetProperty(ref _rectW, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private double _rectH;
        public double RectH { get { return _rectH; } set { SetProperty(ref _rectH, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private int _bValue;
        public int BValue { get { return _bValue; } set { SetProperty(ref _bValue, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private int _cValue;
        public int CValue { get { return _cValue; } set { SetProperty(ref _cValue, value); } }
        // ReSharper disable once InconsistentNaming - USED IN XAML
        private int _rotateValue;
        public int RotateValue { get { return _rotateValue; } set { SetProperty(ref _rotateValue, value); } }
        /// <summary>
        /// When false, the action stays in the list but PerformAction does nothing; undo clears it
        /// and redo sets it.
        /// </summary>
        private bool _applyAction;
        public bool ApplyAction { get { return _applyAction; } set { SetProperty(ref _applyAction, value); } }
        #endregion

        #region Constructors
        /// <summary>
        /// Both constructors zero the numeric fields and leave ApplyAction false, so a new action
        /// is not replayed until ApplyAction is set.
        /// </summary>
        public ScanAction()
        {
            _intActionType = 0;
            _rectL = 0;
            _rectT = 0;
            _rectH = 0;
            _rectW = 0;
            _bValue = 0;
            _cValue = 0;
        }
        public ScanAction(int sc_actiontype)
        {
            _intActionType = sc_actiontype;
            _rectL = 0;
            _rectT = 0;
            _rectH = 0;
            _rectW = 0;
            _bValue = 0;
            _cValue = 0;
        }
        #endregion

        /// <summary>
        /// Reapplies this edit to the given image ID when ApplyAction is set and ignores the
        /// library's status codes. Crop values are truncated here, so 10.6 becomes 10.
        /// </summary>
        public void PerformAction(int _intimage)
        {
            if (_applyAction)
            {
                switch (_intActionType)
                {
                    case (int)enumScanActions.Rotate:
                        oGdPictureImaging.Rotate(_intimage, RotateFlipType.Rotate90FlipNone);
                        break;
                    case (int)enumScanActions.Crop:
                        oGdPictureImaging.Crop(_intimage, (int)_rectL, (int)_rectT, (int)_rectW, (int)_rectH);
                        break;
                    case (int)enumScanActions.Adjust:
                        // A zero value is treated as no change, so that adjustment is skipped.
                        if (_bValue != 0) { oGdPictureImaging.SetBrightness(_intimage, _bValue); }
                        if (_cValue != 0) { oGdPictureImaging.SetContrast(_intimage, _cValue); }
                        break;
                    case (int)enumScanActions.Deskew:
                        oGdPictureImaging.AutoDeskew(_intimage);
                        break;
                }
            }
        }
    }
}
