/*
 * Checks MainViewModel's scan jobs on pictures drawn in memory: each test captures one or more
 * images, runs rotate, crop, deskew or adjust edits on them, and reads the resulting Bitmap back
 * through its image id. The view model keeps the list of ScanAction records and a store of saved
 * states. Redoactions replays onto a later capture the recorded actions still marked as applied.
 * UndoAction and RedoAction step through the saved states and return an image id, or 0 when there
 * is nothing to step to.
 */
using GdPicture14;
using System.Drawing;
using System.Linq;
using Xunit;

namespace DorneLio.Tests
{
    // The scan jobs through MainViewModel and ScanAction, as MainWindow calls them, on pictures made here.
    public class MainViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own view model,
        /// an empty action list and an empty store of states.
        /// </summary>
        private readonly GdPictureImaging imaging = new GdPictureImaging();
        private readonly MainViewModel vModel = new MainViewModel();

        // What the capture button does: a new picture, its first state saved.
        private int Capture(int width, int height, Color colour)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(colour);
                // The state is saved right after conversion, so the untouched picture becomes the
                // first saved state.
                int image = imaging.CreateGdPictureImageFromBitmap(bitmap);
                vModel.SaveGraphicState(image);
                return image;
            }
        }

        private static Bitmap Picture(int image)
        {
            // Images maps an image id to the Bitmap it holds, so the asserts read sizes and pixels
            // straight after each edit.
            return GdPictureImaging.Images[image];
        }

        [Fact]
        public void RotateTurnsThePictureAndCanBeUndone()
        {
            int image = Capture(40, 20, Color.White);
            bool undoShown = false;
            // Sets the flag when a change of CanUndo is announced, as a binding would see it.
            vModel.PropertyChanged += (sender, e) => undoShown |= e.PropertyName == nameof(vModel.CanUndo);
            // The returned text is empty when the rotation succeeds; 40 by 20 turned a quarter
            // becomes 20 by 40.
            Assert.Equal("", vModel.Rotateimage(image));
            Assert.Equal(new Size(20, 40), Picture(image).Size);
            Assert.True(vModel.CanUndo);
            Assert.True(undoShown);
            // Exactly one action is recorded, and it is marked as applied.
            Assert.True(vModel.ScanActions.Single().ApplyAction);
        }

        [Fact]
        public void CropReplaysTheRecordedRectangle()
        {
            // The crop is recorded before the capture, so Redoactions replays it on a picture that
            // never had it; left 5 and top 4 with 20 by 10 cut the 40 by 30 page down to 20 by 10.
            vModel.ScanActions.Add(new ScanAction((int)enumScanActions.Crop) { RectL = 5, RectT = 4, RectW = 20, RectH = 10, ApplyAction = true });
            int image = Capture(40, 30, Color.White);
            // The pixel marked at the crop's top-left corner must land at 0,0 once the crop is
            // replayed.
            Picture(image).SetPixel(5, 4, Color.Black);
            vModel.Redoactions(image);
            Assert.Equal(new Size(20, 10), Picture(image).Size);
            Assert.Equal(Color.Black.ToArgb(), Picture(image).GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void DeskewLevelsATiltedPage()
        {
            int image;
            using (Bitmap page = new Bitmap(400, 300))
            using (Graphics graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                graphics.TranslateTransform(200, 150);
                // The three bars are tilted 5 degrees about the page centre; on the centre bar,
                // points 120 pixels left and right of the centre sit about 10.5 pixels above and
                // below it, so the tops at x 80 and x 320 differ by about 21.
                graphics.RotateTransform(5);
                graphics.FillRectangle(Brushes.Black, -150, -60, 300, 8);
                graphics.FillRectangle(Brushes.Black, -150, 0, 300, 8);
                graphics.FillRectangle(Brushes.Black, -150, 60, 300, 8);
                image = imaging.CreateGdPictureImageFromBitmap(page);
            }
            vModel.SaveGraphicState(image);
            // Confirms the tilt can be measured before deskewing; afterwards the two tops must lie
            // within 2 pixels of each other.
            Assert.True(System.Math.Abs(TopOfBar(image, 80) - TopOfBar(image, 320)) > 15);
            Assert.Equal("", vModel.Autodeskewimage(image));
            Assert.InRange(TopOfBar(image, 80) - TopOfBar(image, 320), -2, 2);
            Assert.Equal((int)enumScanActions.Deskew, vModel.ScanActions.Single().IntActionType);
        }

        // The first dark row of a column, from the middle of the page down.
        private static int TopOfBar(int image, int x)
        {
            Bitmap page = Picture(image);
            // Starting 20 rows above the middle, at row 130, clears the upper bar, which lies
            // about 60 rows higher, so the scan stops at the centre bar; a red value of 128 or
            // less counts as dark.
            int y = page.Height / 2 - 20;
            while (page.GetPixel(x, y).R > 128) y++;
            return y;
        }

        [Fact]
        public void AdjustIsReplayedOnTheNextCapture()
        {
            // The values 20 and 0 are recorded on a grey 100 capture; Clearundoredo then drops the
            // saved states but, as the replay shows, not the recorded actions.
            vModel.SaveAdjustedImage(Capture(10, 10, Color.FromArgb(100, 100, 100)), 20, 0);
            vModel.Clearundoredo();
            int image = Capture(10, 10, Color.FromArgb(100, 100, 100));
            vModel.Redoactions(image);
            // 151 is the grey 100 plus 51, a fifth of 255, so the recorded adjustment is replayed
            // rather than the grey staying at 100.
            Assert.Equal(151, Picture(image).GetPixel(5, 5).R);
        }

        [Fact]
        public void UndoAndRedoFollowTheActions()
        {
            int image = Capture(40, 20, Color.White);
            vModel.Rotateimage(image);
            vModel.Autodeskewimage(image);
            // Both actions are recorded in order, rotate first.
            ScanAction rotate = vModel.ScanActions[0], deskew = vModel.ScanActions[1];

            // Undo returns the state left by the rotation alone, 20 by 40, and marks only the
            // deskew as no longer applied.
            Assert.Equal(new Size(20, 40), Picture(vModel.UndoAction()).Size);
            Assert.True(rotate.ApplyAction);
            Assert.False(deskew.ApplyAction);
            Assert.True(vModel.CanRedo);

            // Redo gives a nonzero id and marks the deskew applied again; with nothing left ahead,
            // CanRedo turns false.
            Assert.NotEqual(0, vModel.RedoAction());
            Assert.True(deskew.ApplyAction);
            Assert.False(vModel.CanRedo);

            vModel.UndoAction();
            // Two undos reach the first saved state, the original 40 by 20, where nothing remains
            // to undo.
            Assert.Equal(new Size(40, 20), Picture(vModel.UndoAction()).Size);
            Assert.False(rotate.ApplyAction);
            Assert.False(vModel.CanUndo);
        }

        [Fact]
        public void RedoScanReplaysOnlyTheActionsStillApplied()
        {
            int image = Capture(40, 20, Color.White);
            vModel.Rotateimage(image);
            vModel.SaveAdjustedImage(image, 20, 0);
            // Undoing the adjustment marks it as not applied, so the next capture gets only the
            // rotation: it turns to 20 by 40 and its grey stays at 100.
            vModel.UndoAction();
            vModel.Clearundoredo();
            int next = Capture(40, 20, Color.FromArgb(100, 100, 100));
            vModel.Redoactions(next);
            Assert.Equal(new Size(20, 40), Picture(next).Size);
            Assert.Equal(100, Picture(next).GetPixel(5, 5).R);
        }

        [Fact]
        public void ANewCaptureShowsAnEmptyActionList()
        {
            int image = Capture(40, 20, Color.White);
            vModel.Rotateimage(image);
            var shown = vModel.ScanActions;
            // The handler reads the property again on notification, so the check holds whether the
            // list is emptied in place or replaced and announced.
            vModel.PropertyChanged += (sender, e) => { if (e.PropertyName == "ScanActions") shown = vModel.ScanActions; };
            vModel.ResetAllEffects();
            Assert.Empty(shown);
            Assert.False(vModel.CanUndo);
        }

        [Fact]
        public void NothingToUndoOrRedoGivesNoImage()
        {
            // With no saved state, and then with only the first capture saved, undo has nothing to
            // return; a new action also leaves nothing to redo.
            Assert.Equal(0, vModel.UndoAction());
            int image = Capture(40, 20, Color.White);
            Assert.Equal(0, vModel.UndoAction());
            Assert.Equal(0, vModel.RedoAction());
            vModel.Rotateimage(image);
            Assert.Equal(0, vModel.RedoAction());
        }

        [Fact]
        public void TheUndoStoreKeepsTenStatesDroppingTheOldest()
        {
            // The capture saves a state with red 0 and the loop saves ten more with red 1 to 10,
            // eleven states in all.
            int image = Capture(1, 1, Color.FromArgb(0, 0, 0));
            for (int state = 1; state <= 10; state++)
            {
                Picture(image).SetPixel(0, 0, Color.FromArgb(state, 0, 0));
                vModel.SaveAdjustedImage(image, 0, 0);
            }
            int undone = 0, oldest = 0;
            // Undoes until 0 comes back, counting the steps and keeping the last id returned.
            for (int id = vModel.UndoAction(); id != 0; id = vModel.UndoAction())
            {
                undone++;
                oldest = id;
            }
            // Nine undos from the current red 10 reach red 1 and stop, so the red 0 state was
            // dropped and ten states were kept.
            Assert.Equal(9, undone);
            Assert.Equal(1, Picture(oldest).GetPixel(0, 0).R);
        }
    }
}
