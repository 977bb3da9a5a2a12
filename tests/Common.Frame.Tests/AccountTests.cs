/*
 * Checks the org, permission, role and user services of the framework against the data that
 * FrameHost.Seeded stores, resolving each service by its interface. Every test builds its own host
 * over a fresh SQLite file and disposes it at the end, so edits made in one test never reach
 * another. The expected values follow from the seed: disabled users, roles and permissions drop
 * out of grants, a system user gets permissions without any role, and membership edits count only
 * the rows that actually change.
 */
using System.Globalization;

namespace Common.Frame.Tests;

public class AccountTests
{
    [Fact]
    public async Task OrgLookup_CarriesTheParentName()
    {
        using var f = FrameHost.Seeded();
        var org = f.Get<IOrgService>();
        var a1 = org.FirstOrDefault("A1")!;
        // A1's parent is A, so its ParentName is A's name, OrgA.
        Assert.Equal(("a1", "OrgA"), (a1.Code, a1.ParentName));
        // B's ParentId is Root, which no seeded org carries, yet the expected ParentName is the id
        // Root itself.
        Assert.Equal("Root", (await org.FirstOrDefaultAsync("B"))!.ParentName);
    }

    [Fact]
    public async Task OrgTree_StartsAtRootAndNestsChildren()
    {
        using var f = FrameHost.Seeded();
        var org = f.Get<IOrgService>();
        var tree = org.GetTree().OrderBy(e => e.Id).ToList();
        // Only A and B have ParentId Root, so they form the top level; ordering by Id keeps the
        // check independent of the service's own order.
        Assert.Equal(["A", "B"], tree.Select(e => e.Id));
        // A is a parent because A1 points at it; B has no child.
        Assert.Equal((true, false), (tree[0].IsParent, tree[1].IsParent));
        Assert.Equal("OrgA1", Assert.Single(tree[0].Children).Name);
        // Asking from A gives A's children only, not A itself.
        Assert.Equal(["A1"], (await org.GetTreeAsync("A")).Select(e => e.Id));
    }

    [Fact]
    public async Task OrgSubtreeIds_ListDescendantsBeforeTheOrg()
    {
        using var f = FrameHost.Seeded();
        var org = f.Get<IOrgService>();
        // Each input id comes after its descendants: A1 before A, then B, which has none, alone.
        Assert.Equal(["A1", "A", "B"], org.GetChildrenIds(["A", "B"]));
        // Root comes last although no org row has that id; its descendants A1, A and B come first.
        Assert.Equal(["A1", "A", "B", "Root"], await org.GetChildrenIdsAsync(["Root"]));
    }

    [Fact]
    public async Task OrgMembers_AreAddedListedDeletedAndReplaced()
    {
        using var f = FrameHost.Seeded();
        var org = f.Get<IOrgService>();
        // u1 is already in A, so only u2 is added and the count is 1.
        Assert.Equal(1, await org.UserAddAsync("A", ["u1", "u2"]));
        var page = await org.UserGetPageAsync("A", new Page());
        // Alice (u1) and bob (u2) are now both members.
        Assert.Equal(["Alice", "bob"], page.Items.Select(e => e.Username).Order());
        // u3 was never in A, so only the removal of u1 counts.
        Assert.Equal(1, await org.UserDeleteAsync("A", ["u1", "u3"]));
        // Replaces the whole member list of A, leaving exactly u1 and u3.
        await org.UserUpdateAsync("A", ["u1", "u3"]);
        Assert.Equal(["u1", "u3"], (await org.UserGetPageAsync("A", new Page())).Items.Select(e => e.Id).Order());
    }

    [Fact]
    public async Task FailedMembershipEdits_RollBack()
    {
        using var f = FrameHost.Seeded();
        var org = f.Get<IOrgService>();
        // nobody has no user row, so the replacement fails; A must then still hold only its seeded
        // member u1, neither u2 nor an empty list.
        await Assert.ThrowsAnyAsync<Exception>(() => org.UserUpdateAsync("A", ["u2", "nobody"]));
        Assert.Equal(["u1"], (await org.UserGetPageAsync("A", new Page())).Items.Select(e => e.Id));
        var role = f.Get<IRoleService>();
        // The same holds for role permissions: R2 keeps its seeded P1 after a failure caused by an
        // unknown permission id.
        await Assert.ThrowsAnyAsync<Exception>(() => role.PermissionUpdateAsync("R2", ["P", "nobody"]));
        Assert.Equal(["P1"], role.PermissionGetDto("R2").Select(e => e.Id));
        // what failed is not staged again: the next edit saves its own row only
        Assert.Equal(1, await role.UserAddAsync("R2", ["u2"]));
    }

    [Fact]
    public async Task PermissionLookup_CarriesTheParentName()
    {
        using var f = FrameHost.Seeded();
        var permission = f.Get<IPermissionService>();
        var p1 = permission.FirstOrDefault("P1")!;
        Assert.Equal(("/p1", "PermP"), (p1.Target, p1.ParentName));
        // Q is disabled, but lookup by key still returns it.
        Assert.Equal("/q", (await permission.FirstOrDefaultAsync("Q"))!.Target);
    }

    [Fact]
    public async Task UserPermissions_AllForSystemUsersElseWhatEnabledRolesGrant()
    {
        using var f = FrameHost.Seeded();
        var permission = f.Get<IPermissionService>();
        // R2 is disabled and Q is disabled: u1 gets P1 and P once each, sorted
        Assert.Equal(["P1", "P"], permission.GetListByUserId("u1").Select(e => e.Id));
        Assert.Equal(["P1", "P"], (await permission.GetListByUserIdAsync("u1")).Select(e => e.Id));
        // u3 is disabled, so although its role R grants P, P1 and Q it gets nothing.
        Assert.Empty(permission.GetListByUserId("u3"));
        // u2 has no role but is a system user, so it gets every permission listed here, the
        // disabled Q and a Root entry included.
        Assert.Equal(["P", "P1", "Q", "Root"], permission.GetListByUserId("u2").Select(e => e.Id).Order());
        // u1's tree has one top node, P, holding its one granted child, P1.
        var tree = Assert.Single(await permission.GetTreeByUserIdAsync("u1"));
        Assert.Equal(("P", "P1"), (tree.Id, Assert.Single(tree.Children).Id));
        // For u2 the top level holds P and Q, both children of Root.
        Assert.Equal(["P", "Q"], permission.GetTreeByUserId("u2").Select(e => e.Id).Order());
    }

    [Fact]
    public async Task PermissionSubtreeIds_ListDescendantsBeforeThePermission()
    {
        using var f = FrameHost.Seeded();
        var permission = f.Get<IPermissionService>();
        // P1 precedes its parent P; Q has no children.
        Assert.Equal(["P1", "P", "Q"], permission.GetChildrenIds(["P", "Q"]));
        // An id without any row is still returned as given.
        Assert.Equal(["unknown"], await permission.GetChildrenIdsAsync(["unknown"]));
    }

    [Fact]
    public async Task PermissionByTarget_NeedsAnEnabledGrantOrASystemUser()
    {
        using var f = FrameHost.Seeded();
        var permission = f.Get<IPermissionService>();
        // u1 reaches /p1 through its enabled role R.
        Assert.Equal(["P1"], (await permission.GetTargetAsync("u1", "/p1")).Select(e => e.Id));
        // R grants Q too, but Q is disabled, so u1 gets nothing for /q.
        Assert.Empty(await permission.GetTargetAsync("u1", "/q"));
        // As a system user, u2 gets the disabled Q.
        Assert.Equal(["Q"], (await permission.GetTargetAsync("u2", "/q")).Select(e => e.Id));
        Assert.True(await permission.CheckTargetAsync("u1", "/p"));
        Assert.False(await permission.CheckTargetAsync("u1", "/q"));
        // u3 is a member of R but is disabled.
        Assert.False(await permission.CheckTargetAsync("u3", "/p"));
        Assert.True(await permission.CheckTargetAsync("u2", "/q"));
        // Even a system user is refused a target that no permission carries.
        Assert.False(await permission.CheckTargetAsync("u2", "/none"));
    }

    [Fact]
    public async Task RoleMembers_AreAddedListedDeletedAndReplaced()
    {
        using var f = FrameHost.Seeded();
        var role = f.Get<IRoleService>();
        // R's seeded members are u1 and u3; carl is listed although disabled.
        Assert.Equal(["Alice", "carl"], (await role.UserGetPageAsync("R", new Page())).Items.Select(e => e.Username).Order());
        // u1 is already in R, so only u2 counts.
        Assert.Equal(1, await role.UserAddAsync("R", ["u1", "u2"]));
        // u1 and u3 were both in R, so both removals count, unlike in A, where u3 was never a
        // member.
        Assert.Equal(2, await role.UserDeleteAsync("R", ["u1", "u3"]));
        await role.UserUpdateAsync("R", ["u1", "u3"]);
        Assert.Equal(["u1", "u3"], (await role.UserGetPageAsync("R", new Page())).Items.Select(e => e.Id).Order());
    }

    [Fact]
    public async Task RolePermissions_AreReplacedAndCheckedInTheTree()
    {
        using var f = FrameHost.Seeded();
        var role = f.Get<IRoleService>();
        Assert.Equal(["P", "P1", "Q"], role.PermissionGetDto("R").Select(e => e.Id).Order());
        // R2 held only P1: removing P1 and adding P and Q changes 3 rows.
        Assert.Equal(3, await role.PermissionUpdateAsync("R2", ["P", "Q"]));
        Assert.Equal(["P", "Q"], (await role.PermissionGetDtoAsync("R2")).Select(e => e.Id).Order());
        var tree = role.PermissionGetTree("R2");
        // Q, which sets no SortNumber, comes before P with 2; both are checked because R2 now
        // holds them.
        Assert.Equal([("Q", true), ("P", true)], tree.Select(e => (e.Id, e.Checked)));
        // P1 under P is unchecked because R2 lost P1 in the update.
        Assert.False(Assert.Single(tree[1].Children).Checked);
        // R still holds P1, so P's child is checked in R's tree.
        Assert.True(Assert.Single((await role.PermissionGetTreeAsync("R"))[1].Children).Checked);
    }

    [Fact]
    public async Task UserPages_FilterByOrgAndByEnabled()
    {
        using var f = FrameHost.Seeded();
        var user = f.Get<IUserService>();
        // Only u1 sits in A; A1 has no members.
        var inA = Assert.Single((await user.ToPageAsync("A", new Page())).Items);
        Assert.Equal(("u1", "A"), (inA.Id, Assert.Single(inA.Orgs).Id));
        var all = await user.ToPageAsync("Root", new Page { Index = 2, Size = 2 });
        // Root counts all three users, u3 without an org included; page 2 of size 2 skips two and
        // holds the one left.
        Assert.Equal((3, 1), (all.Total, all.Items.Count));
        // The selection list leaves out the disabled u3.
        Assert.Equal(["u1", "u2"], (await user.SelectGetPageAsync(new Page())).Items.Select(e => e.Id).Order());
    }

    [Fact]
    public async Task Username_IgnoresCase()
    {
        using var f = FrameHost.Seeded();
        var user = f.Get<IUserService>();
        // Username matching ignores case both ways: ALICE finds Alice and Bob finds bob.
        Assert.Equal("u1", user.GetEntityByUsername("ALICE")!.Id);
        Assert.Equal("u2", (await user.GetEntityByUsernameAsync("Bob"))!.Id);
        Assert.Null(user.GetEntityByUsername("dave"));
        // carl is found although disabled.
        Assert.True(user.ExistUsername("CARL"));
        Assert.False(await user.ExistUsernameAsync("dave"));
    }

    [Fact]
    public async Task Password_IsSetOnTheGivenUsers()
    {
        using var f = FrameHost.Seeded();
        var user = f.Get<IUserService>();
        Assert.Equal(1, await user.PasswordAsync("u1", "one"));
        // Each count is the number of users given: 1 for u1, then 2 for u2 and u3.
        Assert.Equal(2, await user.PasswordAsync(["u2", "u3"], "two"));
        // The test expects each Password to read back exactly as it was set.
        Assert.Equal(["one", "two", "two"], user.ToList(e => true).OrderBy(e => e.Id).Select(e => e.Password));
    }

    [Fact]
    public void Identity_CarriesTheUserAndBecomesClaims()
    {
        using var f = FrameHost.Seeded();
        var user = f.Get<IUserService>();
        var bob = user.FirstOrDefault("u2")!;
        var identity = user.ToUserIdentity(bob);
        Assert.Equal(("u2", "bob", "Bob", true), (identity.Id, identity.Username, identity.Name, identity.IsSystem));
        // Time must parse with the invariant culture and fall within the last minute.
        Assert.InRange(DateTime.Parse(identity.Time, CultureInfo.InvariantCulture), DateTime.Now.AddMinutes(-1), DateTime.Now);
        // Only the first four claim values are checked; IsSystem comes through as the text True.
        Assert.Equal(["u2", "bob", "Bob", "True"], user.ToClaims(bob).Take(4).Select(e => e.Value));
    }
}
