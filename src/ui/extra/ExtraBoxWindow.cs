/*
 * Shows a tabbed extras window with five tab buttons. Each tab rebuilds one scrollable grid: level
 * guides, concept art, music tracks, collected amulets or character biographies. onCreated finds
 * the tab buttons, the slide area and the player's level progress, then calls setup; each tab
 * click calls setup again after changing myActiveButtonIndex. Every setup pass first calls
 * restoreMusic, so leaving the music tab brings back the music that was playing before it and
 * stops the progress job. The music tab's play, pause and seek handlers share myPlayedTrackID, the
 * saved music fields and one repeating job, and the art and music download buttons share one timed
 * job that hides the status bar.
 */
using ni;
using ni.async;
using ni.utils.calc;
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.logic;
using ni.ui;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace ui.extra
{
	/// <summary>
	/// Keeps the open tab and the music player state across repeated setup passes; setup reads
	/// myButtons and mySlider, so it can only run after onCreated has filled them.
	/// </summary>
	public class ExtraBoxWindow : UIWindowObject
	{
        /// <summary>
        /// Static, so every instance and every download handler share one folder; the starting
        /// value built from Core.APPLICATION_SAVES_PATH is replaced as soon as any window of this
        /// type is created.
        /// </summary>
        public static string EXTRA_CONTENT_SAVES_PATH = Core.APPLICATION_SAVES_PATH + "/Extra Content";
        
		public ExtraBoxWindow()
		{
		}

        /// <summary>
        /// Runs once when the window is built; the steps are ordered so that the buttons, the
        /// slider and both progress fields exist before the first setup call needs them.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();

            // +++++++++ EXTRA CONTENT PATH +++++++++ //
            EXTRA_CONTENT_SAVES_PATH = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/");
            // A ':' is not allowed in a Windows folder name, so the product name has it changed to
            // '.'; a product called 'A: B' gives .../My Games/<company>/A. B.
            EXTRA_CONTENT_SAVES_PATH = EXTRA_CONTENT_SAVES_PATH + "/My Games/" + Core.COMPANY_NAME + "/" + Core.PRODUCT_NAME.Replace(":", ".");

            // +++++++++ SOME VAR ++++++++ //
            if(myHorizontalBar != null)  myHorizontalBar.setActive(false);

            // +++++++ FORM BUTTONS ++++++++ //
            string[] buttonNames = myButtonsNames;
            // One slot per name in myButtonsNames, in the same order; a name with no matching
            // child leaves a null slot, which this loop and setup both skip.
            myButtons = new NIButton[buttonNames.Length];
            for(int i = 0; i < buttonNames.Length; ++i)
            {
                myButtons[i] = getChildByName<NIButton>(buttonNames[i]);
                if(myButtons[i] != null)
                {
                    // The listener finds the index by searching myButtons for the clicked instance
                    // rather than using the loop counter; if no slot matches, the index falls back
                    // to 0, the guide tab.
                    myButtons[i].addListener((NIButtonBase btn) => {
                        int buttonIndex = 0;
                        for(int j = 0; j < myButtons.Length; j++)
                        {
                            if(myButtons[j] == btn) { buttonIndex = j; break; }
                        }

                        // Storing the index and rerunning setup is the whole tab switch, because
                        // setup reads myActiveButtonIndex to choose which grid to build.
                        myActiveButtonIndex = buttonIndex;
                        setup();
                    });
                }
            }

            // +++++++ FORM SLIDE AREA ++++++++ //
            mySlider = getChildByName<NISlideArea>("NISlideArea");

            //+++++++++ SOME VAR +++++++++//
            myFirstNotPassedStandardLevel = LogicHelper.getFirstNotPassedStandardLevel();
            // Both progress values are read only here and kept for setupGuideButton, so a level
            // passed while this window stays open does not unlock in its guide grid until the
            // window is created again.
            myFirstNotPassedExtraLevel = LogicHelper.getFirstNotPassedExtraLevel();
            //+++++++++++++++++++++++++++++//

            setup();

            //+++++++ OCCURS ON DESTROY +++++++ //
            this.addDestroyHandler(() => {
                // restoreMusic on destroy brings back the music saved by the music tab and cancels
                // the progress job, so the job stops updating rows of a window that no longer
                // exists.
                restoreMusic();
            });
        }

        /// <summary>
        /// Rebuilds the window for myActiveButtonIndex. The active tab button is hidden and every
        /// other one is shown, and the slide area is reset and refilled with that tab's grid
        /// through a per-item callback. The grid calls that callback with each cell id and view.
        /// </summary>
        private void setup()
        {
            // Called first so that every tab switch starts with no extra track playing, the music
            // from before the music tab restored, and no progress job running.
            restoreMusic();

            for(int i = 0; i < myButtons.Length; i++)
            {
                if(myButtons[i] != null)
                {
                    if(i == myActiveButtonIndex)
                    {
                        // The current tab's own button is hidden while the else branch shows all
                        // the others, so the open tab cannot be clicked again until another tab is
                        // chosen.
                        myButtons[i].setActive(false);
                        string activeBtnName = myButtons[i].name;
                        // The tab is chosen by the button object's name, so these case labels must
                        // match myButtonsNames; a name with no case leaves the slider content as
                        // it was.
                        switch(activeBtnName)
                        {
                        case "GuideButton":
                            {
                                mySlider.resetContent();

                                IGridLayout gridLayout = mySlider.getContentContainer();
                                gridLayout.setGridItemTemplate("Data/Windows/ExtraBoxGuideButton");
                                gridLayout.setParameters(3, 0, 0.08f, 0.02f);
                                // The grid holds every standard level, every extra level and four
                                // extra cells between them. With LevelsNumber 20, ids 0 to 19 are
                                // levels 1 to 20; ids 20, 21 and 23 are blank; id 22 is the
                                // extra-mode label; and ids 24 onward are extra levels from 1 up
                                // to ExtraLevelsNumber.
                                gridLayout.setup((uint)(SystemConstants.LevelsNumber + SystemConstants.ExtraLevelsNumber + 4), 
                                                    delegate(int id, IWindowControl item)
                                                    {

                                                        // Stored in a field rather than a local because
                                                        // setupGuideButton enables or disables it; it must
                                                        // be set here, before that call, so that it points
                                                        // at this cell's button.
                                                        myGuideCompoundButton = item.getBaseObject().getChildByName<NICompoundButton>("NICompoundButton");
                                                        
                                                        TextObject guideItemTextLabel = item.getBaseObject().getChildByName<TextObject>("TextLabel");
                                                        if(id < SystemConstants.LevelsNumber)
                                                        {
                                                            guideItemTextLabel.setActive(false);
                                                            myGuideCompoundButton.setActive(true);

                                                            // Ids start at 0 and level numbers at 1, so id 0
                                                            // shows level 1.
                                                            setupGuideButton(id + 1, item, false);
                                                        }
                                                        else if(id >= SystemConstants.LevelsNumber + 4)
                                                        {
                                                            guideItemTextLabel.setActive(false);
                                                            myGuideCompoundButton.setActive(true);

                                                            // Subtracting LevelsNumber + 3 maps the first id
                                                            // after the gap, LevelsNumber + 4, to extra level 1.
                                                            setupGuideButton(id - SystemConstants.LevelsNumber - 3, item, true);
                                                        }
                                                        else if(id == SystemConstants.LevelsNumber + 2) /// EXTRA MODE TEXT LABEL
                                                        {
                                                            guideItemTextLabel.setActive(true);           /// SHOW
                                                            myGuideCompoundButton.setActive(false);       /// HIDE
                                                        }
                                                        else
                                                        {
                                                            // The other gap ids show neither the label nor a
                                                            // button, leaving empty cells around the extra-mode
                                                            // label.
                                                            guideItemTextLabel.setActive(false);
                                                            myGuideCompoundButton.setActive(false);
                                                        }

                                                    });

                            }
                            break;
                        case "MusicButton":
                            {
                                // Names and times are parallel arrays indexed by grid id;
                                // resetMusicItem reads myExtraMusicTimes[id] as the row's time
                                // text. Both are reloaded each time this tab opens.
                                myExtraMusicFileNames = EgyptExtraMusicFileNames.getStrings();
                                myExtraMusicTimes = EgyptExtraMusicTimes.getStrings();

                                // Saved before any track can play, so restoreMusic can put it back
                                // later. setup has just called restoreMusic, so after a tab switch
                                // this reads the restored music and not an extra track.
                                mySavedMusicName = Core.audioManager.getCurrentMusicName();
                                mySavedMusicPath = Core.audioManager.getCurrentMusicPath();

                                mySlider.resetContent();

                                IGridLayout gridLayout = mySlider.getContentContainer();
                                gridLayout.setGridItemTemplate("Data/Windows/ExtraBoxMusic");
                                gridLayout.setParameters(1, 0, 0.1f, 0.3f);
                                // One row per track. The callback wires download, play, pause and
                                // seek for the track at index id, and each handler captures that
                                // id and item.
                                gridLayout.setup((uint)(myExtraMusicFileNames.Length), 
                                                    delegate(int id, IWindowControl item)
                                                    {

                                                        TextObject trackNameTextLabel = item.getBaseObject().getChildByName<TextObject>("composition_txt");
                                                        if(trackNameTextLabel != null)
                                                        {
                                                            trackNameTextLabel.setText(StringUtils.asLocalizationKey("MUSIC_FILE_" + myExtraMusicFileNames[id]), string.Empty);
                                                        }

                                                        NIButton downloadButton = item.getBaseObject().getChildByName<NIButton>("DownloadButton");
                                                        if(downloadButton != null)
                                                        {
                                                            // Listeners are cleared first so that running this
                                                            // callback again for the same item view leaves one
                                                            // handler on the button, not two.
                                                            downloadButton.removeAllListeners();
                                                            downloadButton.addListener((NIButtonBase btn) => {
                                                                
                                                                // The folder is created on demand at the first
                                                                // download; Directory.CreateDirectory also creates
                                                                // missing parent folders such as My Games.
                                                                if(!Directory.Exists(EXTRA_CONTENT_SAVES_PATH))
                                                                {
                                                                    Directory.CreateDirectory(EXTRA_CONTENT_SAVES_PATH);
                                                                }

                                                                // The file name joins the localized product name,
                                                                // with ':' changed to '.', and the localized track
                                                                // title, for example '<folder>/A. B Title.mp3'.
                                                                string targetMusicFilePath = EXTRA_CONTENT_SAVES_PATH + "/" + Core.locale.get("%ProductName%").Replace(":", ".") + " " + Core.locale.get(StringUtils.asLocalizationKey("MUSIC_FILE_" + (myExtraMusicFileNames[id]))) + ".mp3";
                                                                // Writes the asset stored at Extra/Audio/Bin/<name>
                                                                // to the target path; playback below reads from the
                                                                // Mp3 folder instead.
                                                                Core.resourceManager.saveTextAsset("Extra/Audio/Bin/" + myExtraMusicFileNames[id], targetMusicFilePath);

                                                                // +++ HORIZONTAL BAR +++ //
                                                                string barText = Core.locale.get("%EXTRA_MUSIC_SAVED_TO%");
                                                                // Only the first '{}' in the localized message is
                                                                // replaced by the saved file path.
                                                                barText = StringUtils.replaceFirst(barText, "{}", targetMusicFilePath);
                                                                setupHorizontalBar(barText);
                                                                if(myHorizontalBar != null)
                                                                {
                                                                    // Cancelling the pending hide job first means a
                                                                    // second download within the delay restarts the
                                                                    // countdown, so the earlier job cannot hide the new
                                                                    // message early.
                                                                    Core.jobProcessor.cancelJob(myCancelShowHorizontalBarJob);
                                                                    myHorizontalBar.setActive(true);
                                                                }
                                                                // The handle is kept so the next download can cancel
                                                                // it; the bar hides itself after a delay of 5000.
                                                                myCancelShowHorizontalBarJob = Core.jobProcessor.queueJob(5000, delegate()
                                                                {
                                                                    if(myHorizontalBar != null)
                                                                        myHorizontalBar.setActive(false);
                                                                }, "ShowHorizontalBarJob");
                                                            });
                                                        }

                                                        NIButton pauseButton = item.getBaseObject().getChildByName<NIButton>("PauseButton");
                                                        if(pauseButton != null)
                                                        {
                                                            pauseButton.removeAllListeners();
                                                            pauseButton.addListener((NIButtonBase btn) => {

                                                                //stop the track
                                                                Core.audioManager.stopMusic();
                                                                // -1 marks that no track is playing. The progress
                                                                // job then skips its updates, and resetMusicItem
                                                                // treats this row as not played.
                                                                myPlayedTrackID = -1;

                                                                // Shows the play button again and moves the scroll
                                                                // back to 0.
                                                                resetMusicItem(id, item);

                                                            });
                                                        }

                                                        NIButton playButton = item.getBaseObject().getChildByName<NIButton>("PlayButton");
                                                        if(playButton != null)
                                                        {
                                                            playButton.removeAllListeners();
                                                            playButton.addListener((NIButtonBase btn) => {

                                                                // Kept before myPlayedTrackID is overwritten so that
                                                                // the row that was playing can be switched back to
                                                                // its play button.
                                                                int prevPlayedTrackID = myPlayedTrackID;

                                                                //play the current track
                                                                Core.audioManager.playMusic(myExtraMusicFileNames[id], false, "Extra/Audio/Mp3");
                                                                // Set before resetMusicItem, so this row shows its
                                                                // pause button and scroll control.
                                                                myPlayedTrackID = id;

                                                                resetMusicItem(id, item);

                                                                //reset prev played track item
                                                                if(prevPlayedTrackID != -1)
                                                                {
                                                                    // The previous row's view is passed to
                                                                    // resetMusicItem, which does nothing for null. If
                                                                    // the same track is replayed, prevPlayedTrackID
                                                                    // equals id and the row is reset twice to the same
                                                                    // pause state.
                                                                    IWindowControl prevPlayedItem = mySlider.getContentContainer().getVisibleItemView(prevPlayedTrackID);
                                                                    resetMusicItem(prevPlayedTrackID, prevPlayedItem);
                                                                }

                                                                //start update music progress process
                                                                if(myUpdateMusicTimeJob == null)
                                                                    myUpdateMusicTimeJob = Core.jobProcessor.queueJob(200, delegate() {

                                                                        //MUSIC BUTTON ACTIVE
                                                                        if(myButtons[myActiveButtonIndex].name == "MusicButton" && myPlayedTrackID != -1)
                                                                        {
                                                                            // The job repeats every 200 because of its last
                                                                            // argument, true. It does work only while the music
                                                                            // tab is open and a track is playing, and it updates
                                                                            // only the playing track's view when one is returned
                                                                            // for it.
                                                                            IWindowControl playedItem = mySlider.getContentContainer().getVisibleItemView(myPlayedTrackID);
                                                                            if(playedItem != null)
                                                                            {
                                                                                NIScroll scroll = playedItem.getBaseObject().getChildByName<NIScroll>("TrackScroll");
                                                                                // The scroll is not moved while the user drags it,
                                                                                // so playback does not fight the drag; the drag
                                                                                // result is applied by the change-completed delegate
                                                                                // set below.
                                                                                if(scroll != null && !scroll.isDragged())
                                                                                {
                                                                                    scroll.setPercentage(Core.audioManager.getCurrentMusicPercentage());   
                                                                                }

                                                                                TextObject musicTime = playedItem.getBaseObject().getChildByName<TextObject>("trackTime");
                                                                                if(musicTime != null)
                                                                                {
                                                                                    // The music time is multiplied by 1000 to give
                                                                                    // milliseconds for the formatter, so 75.4 becomes
                                                                                    // 75400, shown with the {m}:{s} pattern.
                                                                                    musicTime.setTextAsIs(StringUtils.millisecondsToTimeString((int)(Core.audioManager.getCurrentMusicTime() * 1000.0f), "{m}:{s}"));
                                                                                }
                                                                            }

                                                                            //MUSIC FINISHED PLAYING
                                                                            if(Core.audioManager.isMusicPlayingFinished())
                                                                            {
                                                                                // The id is copied before myPlayedTrackID is cleared
                                                                                // so the finished row can still be found and reset
                                                                                // to its play state.
                                                                                int iterPlayedTrackID = myPlayedTrackID;

                                                                                Core.audioManager.stopMusic();
                                                                                myPlayedTrackID = -1;

                                                                                IWindowControl playedItem2 = mySlider.getContentContainer().getVisibleItemView(iterPlayedTrackID);
                                                                                resetMusicItem(iterPlayedTrackID, playedItem2);

                                                                                //finish update music progress process
                                                                                if(myUpdateMusicTimeJob != null)
                                                                                {
                                                                                    // Cancelling the job and clearing the handle lets
                                                                                    // the next play click queue a fresh job, since play
                                                                                    // queues one only while the field is null.
                                                                                    Core.jobProcessor.cancelJob(myUpdateMusicTimeJob);
                                                                                    myUpdateMusicTimeJob = null;
                                                                                }
                                                                            }
                                                                        }

                                                                    }, "UpdateMusicTimeJob", true);

                                                            });
                                                        }

                                                        NIScroll trackScroll = item.getBaseObject().getChildByName<NIScroll>("TrackScroll");
                                                        if(trackScroll != null)
                                                        {
                                                            trackScroll.setChangeCompletedScrollDelegate(() => {

                                                                // Seeking happens once, when a drag ends, using the
                                                                // scroll's percentage on whatever music is currently
                                                                // playing.
                                                                Core.audioManager.rewindMusic(trackScroll.getPercentage());

                                                            });
                                                        }

                                                        // Sets the row's starting play or pause state, so a
                                                        // row rebuilt while its track is playing shows the
                                                        // pause button.
                                                        resetMusicItem(id, item);

                                                    });

                            }
                            break;
                        case "CollectiblesButton":
                            {
                                mySlider.resetContent();

                                IGridLayout gridLayout = mySlider.getContentContainer();
                                gridLayout.setGridItemTemplate("Data/Windows/ExtraBoxAmulets");
                                gridLayout.setParameters(1, 0, 0.1f, 0.3f);
                                // A single item holds every amulet slot, and its children are
                                // named after the amulet ids.
                                gridLayout.setup(1, 
                                                    delegate(int id, IWindowControl item)
                                                    {

                                                        List<CalcVarBase> variables = Core.logicManager.getVariables("amulet");
                                                        foreach(CalcVarBase v in variables)
                                                        {
                                                            // Variable names carry a 'global.amulet.' prefix,
                                                            // and removing it gives the child names;
                                                            // 'global.amulet.a1' looks for the children 'a1' and
                                                            // 'a1_off'.
                                                            string amuletId = v.getName().Replace("global.amulet.", string.Empty);
                                                            SpriteObject amuletWnd = item.getBaseObject().getChildByName<SpriteObject>(amuletId);
                                                            SpriteObject notFoundAmuletWnd = item.getBaseObject().getChildByName<SpriteObject>(amuletId + "_off");

                                                            // Found flags are stored per gameplay mode, for
                                                            // example '<mode>_FOUND_AMULET_a1', so each mode
                                                            // shows its own collection.
                                                            bool foundAmulet = Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_" + "FOUND_AMULET_" + amuletId);

                                                            // Either the found sprite or its '_off' partner is
                                                            // shown, never both. A missing child is skipped.
                                                            if(foundAmulet)
                                                            {
                                                                if(amuletWnd != null)
                                                                    amuletWnd.setActive(true);

                                                                if(notFoundAmuletWnd != null)
                                                                    notFoundAmuletWnd.setActive(false);
                                                            }
                                                            else
                                                            {
                                                                if(amuletWnd != null)
                                                                    amuletWnd.setActive(false);

                                                                if(notFoundAmuletWnd != null)
                                                                    notFoundAmuletWnd.setActive(true);
                                                            }
                                                        }

                                                    });
                            }
                            break;
                        case "BiographyButton":
                            {
                                mySlider.resetContent();
                                
                                IGridLayout gridLayout = mySlider.getContentContainer();
                                gridLayout.setGridItemTemplate("Data/Windows/ExtraBoxBio");
                                gridLayout.setParameters(3, 0, 0.08f, 0.02f);
                                // Three columns, with one cell per entry in myPersonageNames.
                                gridLayout.setup((uint)myPersonageNames.Length, 
                                                    delegate(int id, IWindowControl item)
                                                    {

                                                        // The text key and the icon path both come from the
                                                        // personage id; 'mummy' gives the key
                                                        // personage_mummy and the icon
                                                        // Extra/Textures/ui/Persons/mummy_icon.
                                                        item.getBaseObject().setText("person_name_txt", StringUtils.asLocalizationKey("personage_" + myPersonageNames[id]), string.Empty);

                                                        SpriteObject personIcon = item.getBaseObject().getChildByName<SpriteObject>("iconPerson");
                                                        if(personIcon != null)
                                                            personIcon.setSprite("Extra/Textures/ui/Persons/" + myPersonageNames[id] + "_icon", false);

                                                        NIButton personButton = item.getBaseObject().getChildByName<NIButton>("person_btn");
                                                        if(personButton != null)
                                                        {
                                                            personButton.removeAllListeners();
                                                            personButton.addListener((NIButtonBase btn) => {
                                                                                                
                                                                // Opens the biography as a separate system window
                                                                // and passes only the id;
                                                                // PersonBiographyWindow.setup builds its keys and
                                                                // paths from it.
                                                                PersonBiographyWindow window = Core.windowManager.openWindow<PersonBiographyWindow>("Data/Windows/ExtraBoxPersonBiography", WindowType.System);
                                                                window.setup(myPersonageNames[id]);

                                                            });
                                                        }

                                                    });
                            }
                            break;
                        case "ConceptArtButton":
                            {
                                // Reloaded each time this tab opens; the download and fullscreen
                                // handlers index it by the id captured for their row.
                                myExtraArtFileNames = EgyptExtraArtFileNames.getStrings();

                                mySlider.resetContent();
                                
                                IGridLayout gridLayout = mySlider.getContentContainer();
                                gridLayout.setGridItemTemplate("Data/Windows/ExtraBoxArt");
                                gridLayout.setParameters(1, 0, 0.1f, 0.3f);
                                gridLayout.setup((uint)myExtraArtFileNames.Length, 
                                                    delegate(int id, IWindowControl item)
                                                    {

                                                        SpriteObject icon = item.getBaseObject().getChildByName<SpriteObject>("icon");
                                                        if(icon != null)
                                                        {
                                                            // Icons and full-size art share the file name: icons
                                                            // live under ArtIcons with an '_icon' suffix, and
                                                            // full images live under ArtBig.
                                                            icon.setSprite("Extra/Textures/ArtIcons/" + myExtraArtFileNames[id] + "_icon", false);
                                                        }

                                                        NIButton downloadButton = item.getBaseObject().getChildByName<NIButton>("DownloadButton");
                                                        if(downloadButton != null)
                                                        {
                                                            downloadButton.removeAllListeners();
                                                            downloadButton.addListener((NIButtonBase btn) => {
                                                                
                                                                if(!Directory.Exists(EXTRA_CONTENT_SAVES_PATH))
                                                                {
                                                                    Directory.CreateDirectory(EXTRA_CONTENT_SAVES_PATH);
                                                                }
                                                                                                                                
                                                                // Unlike the music download, the art file name uses
                                                                // the raw file name rather than a localized title.
                                                                string targetArtFilePath = EXTRA_CONTENT_SAVES_PATH + "/" + Core.locale.get("%ProductName%").Replace(":", ".") + " " + myExtraArtFileNames[id] + ".jpg";
                                                                // Saves the full-size image from ArtBig as a JPEG at
                                                                // the target path.
                                                                Core.resourceManager.saveImageAsJpg("Extra/Textures/ArtBig/" + myExtraArtFileNames[id], targetArtFilePath);

                                                                // +++ HORIZONTAL BAR +++ //
                                                                string barText = Core.locale.get("%EXTRA_ART_SAVED_TO%");
                                                                barText = StringUtils.replaceFirst(barText, "{}", targetArtFilePath);
                                                                setupHorizontalBar(barText);
                                                                if(myHorizontalBar != null)
                                                                {
                                                                    // Same status-bar sequence as the music download:
                                                                    // cancel the pending hide job, show the bar with the
                                                                    // path, then queue a new hide job.
                                                                    Core.jobProcessor.cancelJob(myCancelShowHorizontalBarJob);
                                                                    myHorizontalBar.setActive(true);
                                                                }
                                                                myCancelShowHorizontalBarJob = Core.jobProcessor.queueJob(5000, delegate()
                                                                {
                                                                    if(myHorizontalBar != null)
                                                                        myHorizontalBar.setActive(false);
                                                                }, "ShowHorizontalBarJob");
                                                            });
                                                        }

                                                        NIButton fullscreenButton = item.getBaseObject().getChildByName<NIButton>("FullscreenButton");
                                                        if(fullscreenButton != null)
                                                        {
                                                            fullscreenButton.removeAllListeners();
                                                            fullscreenButton.addListener((NIButtonBase btn) => {
                                                                
                                                                // The art viewer receives the ArtBig path and is
                                                                // started with run only after the path is set.
                                                                UIWindowArtView window = Core.windowManager.openWindow<UIWindowArtView>("Data/Windows/ExtraBoxArtView", WindowType.System);
                                                                window.setPicturePath("Extra/Textures/ArtBig/" + myExtraArtFileNames[id]);
                                                                window.run();
                                                            });
                                                        }

                                                    });
                            }
                            break;
                        }
                    }
                    else
                    {
                        myButtons[i].setActive(true);
                    }
                }
            }

            // Mouse wheel scrolling is enabled after every rebuild, whichever tab was chosen.
            mySlider.setWheelEnabled(true);
        }

        /// <summary>
        /// Fills one guide cell with its name text, its background icon and whether the level can
        /// be opened. It writes to myGuideCompoundButton, so the caller must set that field to this
        /// cell's button first.
        /// </summary>
        private void setupGuideButton(int levelNumber, IWindowControl item, bool isExtraMode)
        {
            item.getBaseObject().setText("level_txt", EgyptLevelNames.getLevelName(levelNumber, isExtraMode), string.Empty);

            SpriteObject itemIcon = item.getBaseObject().getChildByName<SpriteObject>("iconItem");
            if(itemIcon != null)
            {
                if(isExtraMode)
                {
                    // Extra levels use the icon extra_lvl<n>_bg and standard levels use lvl<n>_bg;
                    // level 3 gives lvl3_bg.
                    itemIcon.setSprite("Extra/Textures/ui/Guide/extra_lvl" + levelNumber + "_bg", false);
                }
                else
                {
                    itemIcon.setSprite("Extra/Textures/ui/Guide/lvl" + levelNumber + "_bg", false);
                }
            }

            // LEVEL UNLOCKED
            if((SystemConstants.DebugMode && SystemConstants.CheatMode) || 
                (isExtraMode && LogicHelper.isExtraModeAvailable() &&  levelNumber <= myFirstNotPassedExtraLevel) || 
                (!isExtraMode && levelNumber <= myFirstNotPassedStandardLevel))
            {
                // A level is open when debug and cheat modes are both on, or when its number is at
                // most the first unpassed level of its mode; extra levels also need extra mode to
                // be available. With a first unpassed standard level of 5, levels 1 to 5 open and
                // level 6 onward stays locked.
                NIButton lockButton = item.getBaseObject().getChildByName<NIButton>("level_lock_btn");
                if(lockButton != null)
                    lockButton.setActive(false);

                myGuideCompoundButton.setEnabled(true);

                NIButton unlockButton = item.getBaseObject().getChildByName<NIButton>("level_btn");
                if(unlockButton != null)
                {
                    unlockButton.removeAllListeners();
                    // levelNumber and isExtraMode are captured per cell, so each button opens the
                    // guide for its own level and mode.
                    unlockButton.addListener((NIButtonBase btn) => {
                        
                        LevelGuideWindow window = Core.windowManager.openWindow<LevelGuideWindow>("Data/Windows/ExtraBoxLevelGuide", WindowType.System);
                        window.setup(levelNumber, isExtraMode);

                    });
                }
            }
            // LEVEL LOCKED
            else
            {
                // Locked cells show the lock button and disable the compound button.
                NIButton lockButton = item.getBaseObject().getChildByName<NIButton>("level_lock_btn");
                if(lockButton != null)
                    lockButton.setActive(true);

                myGuideCompoundButton.setEnabled(false);
            }
        }

        /// <summary>
        /// showPlayButton and showPauseButton each leave one of a row's two buttons visible,
        /// whichever of them exist.
        /// </summary>
        private void showPlayButton(IWindowControl item)
        {
            NIButton pauseButton = item.getBaseObject().getChildByName<NIButton>("PauseButton");
            if(pauseButton != null)
                pauseButton.setActive(false);

            NIButton playButton = item.getBaseObject().getChildByName<NIButton>("PlayButton");
            if(playButton != null)
                playButton.setActive(true);
        }

        private void showPauseButton(IWindowControl item)
        {
            NIButton pauseButton = item.getBaseObject().getChildByName<NIButton>("PauseButton");
            if(pauseButton != null)
                pauseButton.setActive(true);

            NIButton playButton = item.getBaseObject().getChildByName<NIButton>("PlayButton");
            if(playButton != null)
                playButton.setActive(false);
        }

        /// <summary>
        /// Puts a music row into the state that matches myPlayedTrackID. The playing row shows
        /// pause and the scroll's control button; any other row shows play, with its scroll at 0
        /// and its control hidden. The time text is reset to myExtraMusicTimes[id] either way, and
        /// the progress job overwrites it on the playing row. A null item is ignored.
        /// </summary>
        private void resetMusicItem(int id, IWindowControl item)
        {
            if(item != null)
            {
                TextObject musicTime = item.getBaseObject().getChildByName<TextObject>("trackTime");
                if(musicTime != null)
                {
                    musicTime.setTextAsIs(myExtraMusicTimes[id]);
                }

                NIScroll scroll = item.getBaseObject().getChildByName<NIScroll>("TrackScroll");

                if(id != myPlayedTrackID)
                {
                    showPlayButton(item);

                    if(scroll != null)
                    {
                        scroll.setPercentage(0.0f);
                        scroll.showControlButton(false);
                    }
                }
                else
                {
                    showPauseButton(item);

                    if(scroll != null)
                    {
                        scroll.showControlButton(true);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the music saved when the music tab opened, then clears the saved name so later
        /// calls from setup or the destroy handler do not start it again. It also forgets the
        /// played track and cancels the progress job, so a second call changes nothing.
        /// </summary>
        private void restoreMusic()
        {
            //restore the music
            if(StringUtils.isValidString(mySavedMusicName))
            {
                //play the previous music
                Core.audioManager.playMusic(mySavedMusicName, true, mySavedMusicPath);
                mySavedMusicName = string.Empty;
                mySavedMusicPath = string.Empty;
            }

            myPlayedTrackID = -1;

	        //finish update music progress process
	        if(myUpdateMusicTimeJob != null)
	        {
	            Core.jobProcessor.cancelJob(myUpdateMusicTimeJob); 
	            myUpdateMusicTimeJob = null;
	        }
        }

        /// <summary>
        /// Builds the window frame as a child control named extraWindowBorder with the border1
        /// style.
        /// </summary>
        protected override void setupBorder()
        {
            myBorder = Core.windowManager.createAsControl<UIBorder>("extraWindowBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }

        private NIButton[] myButtons;
        private NISlideArea mySlider;
        private NICompoundButton myGuideCompoundButton;

        /// <summary>
        /// Index into myButtons and myButtonsNames; the starting value 0 makes the guide tab the
        /// one shown first.
        /// </summary>
        private int myActiveButtonIndex = 0;
        /// <summary>
        /// The order here sets each button's index, and each name must match a child control and a
        /// case label in setup.
        /// </summary>
        private string[] myButtonsNames = new string[] {
            "GuideButton",
            "ConceptArtButton",
            "MusicButton",
            "CollectiblesButton",
            "BiographyButton"
        };

        /// <summary>
        /// Compared with level numbers in setupGuideButton; a level whose number is at most this
        /// value is open.
        /// </summary>
        private int myFirstNotPassedStandardLevel;
        private int myFirstNotPassedExtraLevel;

        //saved music
        private string mySavedMusicPath;
        /// <summary>
        /// Empty after restoreMusic runs; a valid name means some earlier music is waiting to be
        /// restored.
        /// </summary>
        private string mySavedMusicName;

        //tracks info
        private string[] myExtraMusicFileNames;
        private string[] myExtraMusicTimes;
        /// <summary>
        /// -1 when no extra track is playing, otherwise an index into myExtraMusicFileNames.
        /// </summary>
        private int myPlayedTrackID = -1;

        //arts info
        private string[] myExtraArtFileNames;

        //person bio info
        private string[] myPersonageNames = new string[] {
            "pharaon",
            "princess",
            "adviser",
            "architect",
            "genie",
            "golem",
            "mummy"
        };

        /// <summary>
        /// Pending job that hides the status bar; each download cancels it and stores a new one.
        /// </summary>
        private FunctionJob myCancelShowHorizontalBarJob;
        /// <summary>
        /// Repeating progress job, null when none is queued; the play handler checks this before
        /// queuing another.
        /// </summary>
        private FunctionJob myUpdateMusicTimeJob;
	}
}
