/*
 * Walks the lobby's team and axie screens through LobbyFixture. Each step is a Tap string that
 * names a controller, optionally an index among those shown and an argument, and the method to
 * call; the "type" form enters text into a named field. Checks read controller fields, Show's text
 * listing of a controller, and Player, whose wallet and enlisted list show what a save changed.
 * Tests that alter Player first call RefreshAccountAndReloadLobby so the lobby reads the change.
 * Team t-p1 starts with Bruno, Fern and Koi, ids 1001 to 1003, and Scout is 1004.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The team and axie screens: each job tapped as its buttons would, from the signed-in lobby.
public class TeamTests : LobbyFixture
{
    [Fact]
    public void EditTeamSwapsAnAxieAndSavesIt()
    {
        Tap("EditTeamController.LoadCurrentEditAxiesAndDisplayUI");
        EditTeamController edit = Find<EditTeamController>();
        // With slot 1 empty the team has two axies, so confirm hides and revert shows.
        Tap("AxieSelectedController[1].RemoveSelectedAxie");
        Assert.False(edit.confirmButton.gameObject.activeSelf); // two axies cannot be saved
        Assert.True(edit.revertButton.gameObject.activeSelf);

        Tap("EditTeamController.NextClassFilter");
        Assert.Equal("Plant", edit.classFilterText.text);
        // The filtered list and the cards on screen agree on the same four Plant axies.
        Assert.Equal(new[] { "Fern", "Moss", "Dune", "Nova" }, edit.filteredAxieList.Select(a => a.name));
        Assert.Equal(new[] { "Fern", "Moss", "Dune", "Nova" }, Shown<AxieSelectionController>().Select(c => c.axieName.text)); // only they are on screen
        // Back on all classes, two steps of the level filter reach level 2, where only Fern is
        // left.
        Tap("EditTeamController.PrevClassFilter");
        Tap("EditTeamController.NextLevelFilter"); // the levels of the master data, read when the editor first opens
        Tap("EditTeamController.NextLevelFilter");
        Assert.Equal("2", edit.levelFilterText.text);
        Assert.Equal(new[] { "Fern" }, edit.filteredAxieList.Select(a => a.name)); // Koi is in the team
        for (int i = 0; i < 4; i++) Tap("EditTeamController.NextLevelFilter"); // 3, 4, 5, back to All

        Tap("AxieSelectionController[1].SelectCharacter"); // Fern, Scout, ...: the team's Bruno and Koi are left out
        // Scout now fills slot 1, and with three axies the team can be saved again.
        Assert.Contains("AxieSelectedController.axieName: Scout", Show("AxieSelectedController"));
        Assert.True(edit.confirmButton.gameObject.activeSelf);
        Tap("EditTeamController.SaveCurrentEditTeam");

        // Saving writes Scout, 1004, into slot 1, so 1001,1002,1003 becomes 1001,1004,1003, and
        // the editor closes.
        Assert.Equal("1001,1004,1003", Player.wallet.accountTeams.First(t => t.id == "t-p1").axieIds);
        Assert.False(edit.editTeamRoot.activeSelf);
    }

    [Fact]
    public void EditTeamRevertsAndDiscardsAfterConfirming()
    {
        Tap("EditTeamController.LoadCurrentEditAxiesAndDisplayUI");
        EditTeamController edit = Find<EditTeamController>();
        Tap("AxieSelectedController[0].RemoveSelectedAxie");
        // Revert restores the saved order and hides its button, since nothing is left to undo.
        Tap("EditTeamController.LoadRevertAxiesAsCurrentEditAxies");
        Assert.Equal(new[] { "Bruno", "Fern", "Koi" }, edit.GetSelectedAxies().Select(a => a.name));
        Assert.False(edit.revertButton.gameObject.activeSelf);

        Tap("AxieSelectedController[0].RemoveSelectedAxie");
        // Closing with an unsaved change keeps the editor open behind a DISCARD CHANGES? prompt.
        // Confirming closes the editor and leaves the saved team as it was.
        Tap("EditTeamController.InitiateCloseEditTeamPanel");
        Assert.True(edit.editTeamRoot.activeSelf);
        Assert.Contains("ConfirmationController.confirmationText: DISCARD CHANGES?", Show("ConfirmationController"));
        Tap("ConfirmationController.Confirm");
        Assert.False(edit.editTeamRoot.activeSelf);
        Assert.Equal("1001,1002,1003", Player.wallet.accountTeams.First(t => t.id == "t-p1").axieIds);
    }

    [Fact]
    public void TeamSelectSetsDefaultRenamesAndCreatesUpToTheLimit()
    {
        Tap("EditTeamController.LoadCurrentEditAxiesAndDisplayUI");
        Tap("EditTeamController.InitiateChangeTeamPanel");
        // Three of the four allowed teams exist.
        Assert.Contains("TeamSelectController.teamSelectTitle: YOUR TEAMS (3/4)", Show("TeamSelectController"));
        // Selecting the second team makes t-p2 the default at once, and the editor loads it.
        Tap("TeamSelectNodeController[1].SelectTeam");
        Assert.Equal("t-p2", Player.wallet.accountWalletDefaultTeamId);
        Assert.Equal("Scout", Find<EditTeamController>().GetSelectedAxies()[0].name);

        Tap("EditTeamController.InitiateChangeTeamPanel");
        // Renaming goes through the text prompt and is saved both to the account and to the node.
        Tap("TeamSelectNodeController[0].UpdateTeamName");
        Tap("type InputTextController.inputField Hunters");
        Tap("InputTextController.ConfirmYes");
        Assert.Equal("Hunters", Player.wallet.accountTeams[0].teamName);
        Assert.Contains("TeamSelectNodeController.teamName: Hunters", Show("TeamSelectNodeController"));

        Tap("TeamCreateController.CreateTeam");
        // Card 0 is 1001 and then leaves the list, so card 0 becomes 1002 and card 1 skips 1003 to
        // reach 1004. That gives 1001,1002,1004.
        foreach (int card in new[] { 0, 0, 1 }) Tap("AxieSelectionController[" + card + "].SelectCharacter"); // a picked axie leaves the list
        Tap("EditTeamController.SaveCurrentEditTeam");
        Assert.Equal(4, Player.wallet.accountTeams.Count);
        // The new team is the fourth and becomes the default.
        Assert.Equal(Player.wallet.accountTeams[3].id, Player.wallet.accountWalletDefaultTeamId);
        Assert.Equal("1001,1002,1004", Player.wallet.accountTeams[3].axieIds);

        Tap("EditTeamController.InitiateChangeTeamPanel");
        Assert.Contains("YOUR TEAMS (4/4)", Show("TeamSelectController"));
        Assert.Null(Engine.FindComponent<TeamCreateController>()); // the limit hides "new team"
    }

    [Fact]
    public void EquipmentPicksSkillCoreAndMetaAndTheTeamStatsFollow()
    {
        Tap("EditTeamController.LoadCurrentEditAxiesAndDisplayUI");
        Tap("AxieSelectedController[0].ViewEquipment");
        Tap("AxieEquipmentController.OpenSkillSelect 1");
        SkillSelectController skills = Find<SkillSelectController>();
        Assert.True(skills.levelSelectCanvasGroups[0].interactable);
        Assert.False(skills.levelSelectCanvasGroups[2].interactable); // above the part's level 2: locked
        Assert.False(Shown<SkillSelectNodeController>()[1].selectButtonRoot.activeSelf); // evo 2 not reached: ambered
        Tap("SkillSelectController.SelectLevel 1");
        Tap("SkillSelectNodeController[0].SelectSkill");
        Assert.Equal("Lv 1", Find<AxieEquipmentController>().partLevelTexts[1].text);

        Tap("AxieEquipmentController.OpenPrimalCoreSelect");
        Tap("PrimalCoreSelectNodeController[0].SelectPrimalCore");
        // The first core in the list goes to slot 0, whose first factor then shows 15%.
        Assert.Equal("15%", Shown<AxieSelectedController>()[0].primalCoreFactorTexts[0].text);

        Tap("AxieEquipmentController.OpenMetaSelect");
        Assert.DoesNotContain("MetaSelectNodeController.nameText", Show("MetaSelectNodeController")); // no meta of Bruno's affinity
        // The axie in slot 2 has a meta to pick, and picking it changes the team's max health
        // text.
        Tap("AxieSelectedController[2].ViewEquipment");
        Tap("AxieEquipmentController.OpenMetaSelect");
        string health = Find<AxieTeamDetailsController>().teamMaxHealth.text;
        Tap("MetaSelectNodeController[0].SelectMeta");
        Assert.NotEqual(health, Find<AxieTeamDetailsController>().teamMaxHealth.text);

        string meta = AxieSessionHelper.GetCurrentEditTeamMetaIds()[2];
        Tap("EditTeamController.SaveCurrentEditTeam");
        TeamSetupObj team = Player.wallet.accountTeams[0];
        // The save keeps all three choices: core ai-9 in slot 0, the meta in slot 2, and "11" for
        // part 1 of slot 0 after the untouched part 0 "00".
        Assert.Equal("ai-9,null,null", team.primalCoreIds);
        Assert.Equal("null,null," + meta, team.metaIds);
        Assert.StartsWith("00:11:", team.skills);
    }

    [Fact]
    public void DetailsShowTheAxieAndPageThroughTheTeam()
    {
        Tap("EditTeamController.LoadCurrentEditAxiesAndDisplayUI");
        Tap("AxieSelectedController[0].ViewDetail");
        AxieDetailsController details = Find<AxieDetailsController>();
        // Details open on slot 0, Bruno. The first axie has no previous button, and Next moves on
        // to Fern.
        Assert.Equal("Bruno", details.axieNameText.text);
        Assert.NotEqual("0", details.maxHealthText.text);
        Assert.False(details.prevButtonRoot.activeSelf);
        Tap("AxieDetailsController.NextAxie");
        Assert.Equal("Fern", details.axieNameText.text);
    }

    [Fact]
    public void EnlistFiltersDelistsAndSaves()
    {
        EnlistAxieController enlist = Find<EnlistAxieController>();
        Tap("EnlistAxieController.InitializeEnlistAxie");
        // Four of the five enlist places are used, and the first page lists 10 of the 12 axies;
        // delisting card 3 frees a place.
        Assert.Equal("4 out of 5", enlist.selectionCountText.text);
        Assert.Equal("1-10 of 12", enlist.pageCountText.text);
        Tap("AxieCraftSelectionController[3].DelistAxie");
        Assert.Equal("3 out of 5", enlist.selectionCountText.text);
        Tap("EnlistAxieController.NextPage");
        // The second page holds the last two axies.
        Assert.Equal("11-12 of 12", enlist.pageCountText.text);

        Tap("EnlistAxieController.NextClass");
        Tap("EnlistAxieController.FilterAxies");
        // After moving to the next class and filtering, the first card shown is Fern.
        Assert.Equal("AxieCraftSelectionController.axieNameText: Fern", Show("AxieCraftSelectionController").Split('\n')[1].Trim());
        Tap("EnlistAxieController.SetAxieListIndex 1");
        Assert.Equal("1-0 of 0", enlist.pageCountText.text); // none delegated

        Tap("EnlistAxieController.InitiateUpdateEnlistAxie");
        // Saving sends the three that are still enlisted and disables the update button.
        Assert.Equal(new[] { "1001", "1002", "1003" }, Player.enlisted);
        Assert.False(enlist.updateButtonGroup.interactable);
    }

    [Fact]
    public void EnlistStopsAtTheLimitAndAsksBeforeSavingNone()
    {
        Tap("EnlistAxieController.InitializeEnlistAxie");
        // Card 4 takes the fifth place, so card 5 hits the limit.
        Tap("AxieCraftSelectionController[4].EnlistAxie");
        Tap("AxieCraftSelectionController[5].EnlistAxie");
        Assert.Equal("5 out of 5", Find<EnlistAxieController>().selectionCountText.text);
        Assert.False(Find<EnlistAxieController>().axieCraftSelectionControllers[5].delistButtonRoot.activeSelf); // the limit reached: not enlisted

        for (int i = 0; i < 5; i++) Tap("AxieCraftSelectionController[" + i + "].DelistAxie");
        Tap("EnlistAxieController.InitiateUpdateEnlistAxie");
        // Saving an empty selection asks first, and nothing is sent before Confirm: the account
        // keeps its 4 until then and is empty afterwards.
        Assert.Contains("ConfirmationController.confirmationText: NO AXIES SELECTED, PROCEED?", Show("ConfirmationController"));
        Assert.Equal(4, Player.enlisted.Count);
        Tap("ConfirmationController.Confirm");
        Assert.Empty(Player.enlisted);
    }

    [Fact]
    public void StageSelectShowsAStageAndStartsTheBattle()
    {
        Tap("AxieStageSelectController.DisplayStageSelect");
        AxieStageSelectController stages = Find<AxieStageSelectController>();
        Assert.Equal("STAGE 2", stages.stageName.text); // the next stage to clear
        Assert.False(Shown<AxieStageNodeController>()[2].activeStageCanvasGroup.interactable); // stage 3 locked
        // Picking stage 1 shows its monsters and its 30 exp.
        Tap("AxieStageNodeController[0].SelectStage");
        Assert.Equal("STAGE 1", stages.stageName.text);
        Assert.Equal("Chimera 1", stages.monsterNames[0].text);
        Assert.Equal("30", stages.expAmount.text);

        Tap("AxieStageSelectController.ToggleAutoRetry");
        Assert.False(stages.autoRetryButtonGroup.activeSelf); // auto retry is premium: unpaid
        Assert.DoesNotContain("autoRetry", Show("AxieStageSelectController"));
        // Starting the battle loads the Battle scene and counts one daily energy use.
        Tap("AxieStageSelectController.InitiateBattle");
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Player.wallet.AccountStat.dailyEnergyCount);
    }

    [Fact]
    public void AnInvalidDefaultTeamCannotStart()
    {
        Tap("EditTeamController.InitiateChangeTeamPanel");
        // Team index 2 is invalid and becomes the default. Going back to login and continuing
        // reloads the lobby with that team, so the battle button on the stage screen stays
        // disabled.
        Tap("TeamSelectNodeController[2].SelectTeam");
        Tap("AxieLobbyController.BackToLogin");
        Tap("LoginController.Continue"); // the lobby loads with the invalid team: its battle button stays as the scene has it
        Tap("AxieStageSelectController.DisplayStageSelect");
        Assert.False(Find<AxieStageSelectController>().battleButtonCanvasGroup.interactable);
    }

    [Fact]
    public void SkillIndexFiltersByClassNameAndLevelAndPages()
    {
        Tap("SkillIndexController.InitiateSkillIndex");
        Tap("SkillIndexController.DisplaySkillIndex");
        SkillIndexController index = Find<SkillIndexController>();
        // With no filter 40 skills are counted; the Plant filter leaves 10, and the name "imp" at
        // level 2 leaves 2.
        Assert.Equal("[1/40]", index.skillCountText.text);
        Tap("SkillIndexController.NextPart");
        Assert.Contains("SkillIndexNodeController.skillNameText: Nut Cracker II", Show("SkillIndexNodeController"));
        Tap("SkillIndexController.SelectLevel 2"); // the same skill at the next level
        Assert.Equal("[2/40]", index.skillCountText.text);
        Tap("SkillIndexController.SelectLevel 1");
        Tap("SkillIndexController.NextClassFilter");
        Assert.Equal("Plant", index.classFilterText.text);
        Assert.Equal("[1/10]", index.skillCountText.text);

        Tap("SkillIndexController.ResetFilters");
        // Typing only sets the field; FilterNameValueChanged is what applies the filter.
        Tap("type SkillIndexController.filterNameInput imp");
        Tap("SkillIndexController.FilterNameValueChanged");
        Tap("SkillIndexController.SelectLevel 2");
        Assert.Equal("[1/2]", index.skillCountText.text);
        string card = Show("SkillIndexNodeController");
        Assert.Contains("skillNameText: Imp", card);
        Assert.Contains("skillLevelText: Lv 2", card);
    }

    [Fact]
    public void SpiritMorphMorphsAPartWithAScroll()
    {
        Tap("SpiritMorphController.DisplaySpiritMorphPanel");
        SpiritMorphController morph = Find<SpiritMorphController>();
        Assert.Equal("NO SCROLLS", morph.morphButtonText.text); // no scroll for the mouth
        Tap("SpiritMorphController.SelectPart 1");
        Assert.Equal("MORPH", morph.morphButtonText.text);
        // The morph waits for confirmation before anything is spent.
        Tap("SpiritMorphController.InitiateMorphPart");
        Assert.Contains("confirmationText: Confirm Morph?", Show("ConfirmationController"));
        Tap("ConfirmationController.Confirm");

        Assert.Contains("ObtainedController.titleText: PART MORPHED", Show("ObtainedController"));
        // Bruno's part 1 becomes horn-cerastes and 8 stones remain. The last scroll is removed
        // from the items altogether instead of being left at 0.
        Assert.Equal("horn-cerastes", Player.wallet.accountAxies[0].parts[1].morphPartId);
        Assert.Equal(8, Player.wallet.accountItems.First(i => i.accountItemItemBaseId == "ib-stone").quantity);
        Assert.DoesNotContain(Player.wallet.accountItems, i => i.accountItemItemBaseId == "ib-scroll");
    }

    [Fact]
    public void SpiritMorphIsRefusedWhenMaxedOrShortOfStones()
    {
        // With one stone the part still reads MORPH, but the button is disabled because the
        // account is short of stones.
        Player.wallet.accountItems.First(i => i.accountItemItemBaseId == "ib-stone").quantity = 1;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Tap("SpiritMorphController.SelectPart 1");
        SpiritMorphController morph = Find<SpiritMorphController>();
        Assert.Equal("MORPH", morph.morphButtonText.text);
        Assert.False(morph.morphButtonGroup.interactable);

        Player.wallet.accountAxies[0].parts[0].morphPartId = "mouth-lam"; // the one morph slot of grade 0 is taken
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Tap("SpiritMorphController.SelectPart 1");
        // A taken morph slot changes the label to MAXED.
        Assert.Equal("MAXED", morph.morphButtonText.text);
        Assert.False(morph.morphButtonGroup.interactable);
    }

    [Fact]
    public void SpiritTempleRebornsAMaxLevelAxie()
    {
        int shards = Player.wallet.shardAmount;
        Tap("SpiritTempleController.InitiateAndDisplaySpiritTemple");
        SpiritTempleController temple = Find<SpiritTempleController>();
        Assert.Equal("Lv 50 Required", temple.rebornButtonText.text); // Bruno is below the max level
        Assert.False(temple.rebornButtonGroup.interactable);
        for (int i = 0; i < 3; i++) Tap("SpiritTempleController.NextAxie"); // Scout
        Assert.Equal("Scout", temple.axieNameText.text);
        Assert.True(temple.rebornButtonGroup.interactable);
        // Reborn sets Scout to spirit grade 1 at level 1, takes 20 shards, and the temple shows
        // the new grade.
        Tap("SpiritTempleController.RefineSpirit");

        Assert.Contains("ObtainedController.titleText: SPIRIT UPGRADED", Show("ObtainedController"));
        Axie scout = Player.wallet.accountAxies[3];
        Assert.Equal((1, 1), (scout.spiritGrade, scout.level));
        Assert.Equal(shards - 20, Player.wallet.shardAmount);
        Assert.Equal("1", temple.axieSpiritGradeText.text);
    }

    [Fact]
    public void SpiritTempleIsRefusedShortOfShards()
    {
        // 10 shards is below the 20 that a reborn takes, so Scout's button reads REBORN but stays
        // disabled.
        Player.wallet.shardAmount = 10;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Tap("SpiritTempleController.InitiateAndDisplaySpiritTemple");
        for (int i = 0; i < 3; i++) Tap("SpiritTempleController.NextAxie"); // Scout
        Assert.Equal("REBORN", Find<SpiritTempleController>().rebornButtonText.text);
        Assert.False(Find<SpiritTempleController>().rebornButtonGroup.interactable);
    }

    [Fact]
    public void TransfusionSwapsLevelsWithACrystal()
    {
        Tap("TransfusionController.InitiateAndDisplayTranfusion");
        // Two steps reach Scout as the target.
        Tap("TransfusionController.NextToAxie");
        Tap("TransfusionController.NextToAxie");
        Assert.Equal("Scout", Find<TransfusionController>().toAxieNameText.text);
        Tap("TransfusionController.TransferExp");

        // Bruno ends at level 5 and Scout at level 3, the levels exchanged, and one crystal
        // remains.
        Assert.Contains("ObtainedController.obtainedTexts[0]: Lv 3 >> 5", Show("ObtainedController"));
        Axie bruno = Player.wallet.accountAxies[0], scout = Player.wallet.accountAxies[3];
        Assert.Equal((5, 3), (bruno.level, scout.level));
        Assert.Equal((1, 2), (bruno.parts[0].level, scout.parts[0].level)); // the crystal moves part levels too
        Assert.Equal(1, Player.wallet.accountItems.First(i => i.accountItemItemBaseId == "ib-trans").quantity);
    }

    [Fact]
    public void TransfusionWithoutCrystalsIsRefused()
    {
        Player.wallet.accountItems.RemoveAll(i => i.accountItemItemBaseId == "ib-trans");
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Tap("TransfusionController.InitiateAndDisplayTranfusion");
        // With no crystal the button is disabled. A tap made anyway is refused with Not enough
        // items and leaves Bruno at level 3.
        Assert.False(Find<TransfusionController>().transfuseButtonGroup.interactable);
        Tap("TransfusionController.TransferExp");
        AssertRefused("Not enough items");
        Assert.Equal(3, Player.wallet.accountAxies[0].level);
    }
}
